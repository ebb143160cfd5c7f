// AsyncSocket stand-in
