// EZGUI stand-in
