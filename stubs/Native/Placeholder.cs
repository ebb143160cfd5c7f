// Native stand-in
