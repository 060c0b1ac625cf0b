#!/usr/bin/env python3
"""Asks the X window with the given name to close, as a window manager's close button does
(WM_DELETE_WINDOW), through libX11."""
import ctypes
import sys

x = ctypes.cdll.LoadLibrary("libX11.so.6")
x.XOpenDisplay.restype = ctypes.c_void_p
x.XDefaultRootWindow.restype = ctypes.c_ulong
x.XInternAtom.restype = ctypes.c_ulong
for f in (x.XDefaultRootWindow, x.XInternAtom, x.XQueryTree, x.XFetchName, x.XSendEvent, x.XFlush, x.XCloseDisplay):
    f.argtypes = None
d = ctypes.c_void_p(x.XOpenDisplay(None))


def find(win, name):
    title = ctypes.c_char_p()
    if x.XFetchName(d, ctypes.c_ulong(win), ctypes.byref(title)) and title.value == name:
        return win
    root, parent, children, n = ctypes.c_ulong(), ctypes.c_ulong(), ctypes.POINTER(ctypes.c_ulong)(), ctypes.c_uint()
    x.XQueryTree(d, ctypes.c_ulong(win), ctypes.byref(root), ctypes.byref(parent), ctypes.byref(children), ctypes.byref(n))
    for i in range(n.value):
        found = find(children[i], name)
        if found:
            return found
    return None


class ClientMessage(ctypes.Structure):
    _fields_ = [("type", ctypes.c_int), ("serial", ctypes.c_ulong), ("send_event", ctypes.c_int), ("display", ctypes.c_void_p),
                ("window", ctypes.c_ulong), ("message_type", ctypes.c_ulong), ("format", ctypes.c_int), ("data", ctypes.c_long * 5),
                ("pad", ctypes.c_long * 12)]


win = find(x.XDefaultRootWindow(d), sys.argv[1].encode())
if not win:
    sys.exit("no window " + sys.argv[1])
ev = ClientMessage(type=33, window=win, format=32, display=d.value,
                   message_type=x.XInternAtom(d, b"WM_PROTOCOLS", 0))
ev.data[0] = x.XInternAtom(d, b"WM_DELETE_WINDOW", 0)
x.XSendEvent(d, ctypes.c_ulong(win), 0, 0, ctypes.byref(ev))
x.XFlush(d)
x.XCloseDisplay(d)
