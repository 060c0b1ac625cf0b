#!/usr/bin/env python3
"""Stand-in for an L2P device (a T660, USB vendor 0x23D1) on USB.

It opens a pseudo-terminal as its device node and links it into the folder --dir as
"?hid#vid_23d1&pid_0660", where the HID stand-in (stubs/Win32Hid.cs) finds it through the
setting L2P_HID_DEVICES. It answers the L2P requests from its own state: status, reset, channel
data that changes over time, device info, adjustment parameters (list, read, write that is kept),
E2 memory, test command and firmware update. Removing the link (Ctrl-C, or --unplug-after)
unplugs the device. Mono's SerialPort needs bin/libptyshim.so preloaded to open the pty."""
import argparse
import signal
import math
import os
import struct
import sys
import threading
import time

from devicecommon import channel_list, crc16, fixed, open_pty, seal, serve

OK, UNKNOWN_CMD, BAD_PARAM, BAD_PIN, BAD_CHANNEL, FW_CRC = 0, 0x10, 0x11, 0x14, 0x24, 0x81
ADJ_PIN = 0x2A68E80C
BLOCK_LEN = 128
U8, S16, F32, U32 = 16, 19, 22, 20
FORMATS = {U8: "<B", S16: "<h", F32: "<f", U32: "<I"}
SIZES = {U8: 1, S16: 2, F32: 4, U32: 4}



class Device:
    def __init__(self, pid, with_adjust, fw_out):
        self.pid = pid
        self.with_adjust = with_adjust
        self.fw_out = fw_out
        self.start = time.time()
        self.last_status = OK
        self.e2 = bytearray(256)
        # id -> [name, type, value, min, max]
        self.adjust = {1: ["Offset", S16, 0, -500, 500], 2: ["Gain", F32, 1.0, 0.5, 2.0], 3: ["Filter", U8, 4, 0, 10]}
        self.fw = None
        self.sw_version = 0x21

    def channels(self):
        t = time.time() - self.start
        return {1: ("Temperature", "\u00b0C", 0x10, F32, -20.0, 120.0, 21.5 + 2.0 * math.sin(t / 5.0)),
                2: ("Uptime", "s", 0x10, U32, 0, 0xFFFFFFFF, int(t))}

    def answer(self, frame):
        cmd, ver = (frame[8], frame[9]) if frame[1] == 0x10 else (frame[9], frame[10])
        body = frame[10:-4] if frame[1] == 0x10 else frame[11:-4]
        handler = getattr(self, "cmd_%02x" % cmd, None)
        payload = handler(body) if handler else bytes([UNKNOWN_CMD])
        if payload is None:
            return None
        if cmd != 0x26:
            self.last_status = payload[0]
        out = bytes([0x01, 0x10, 0, 0, 0, 0, len(payload) + 2, 0x02, cmd, ver]) + payload + b"\x03"
        return seal(out)

    def cmd_26(self, body):                     # status
        return bytes([OK, self.last_status])

    def cmd_25(self, body):                     # reset
        if body[:1] not in (b"\x10", b"\x11", b"\x12"):
            return bytes([BAD_PARAM])
        self.start = time.time()
        return bytes([OK])

    def cmd_23(self, body):                     # channel data
        info = self.channels().get(struct.unpack_from("<H", body)[0]) if len(body) >= 2 else None
        if info is None:
            return bytes([BAD_CHANNEL])
        return bytes([OK]) + body[:2] + bytes([info[3]]) + struct.pack(FORMATS[info[3]], info[6])

    def cmd_31(self, body):                     # device info
        sub = body[0] if body else 0
        if sub == 0x10:
            return bytes([OK, sub]) + fixed("T660 stand-in", 80)
        if sub == 0x13:
            return bytes([OK, sub]) + struct.pack("<HHHBBBBBBIBHB6sHHH", 1234, 1226, 660, 2, 3, 0x11, self.sw_version, 1, 0x10,
                                                  0, 1, 7, 0, bytes([0x00, 0x1B, 0x23, 0x45, 0x67, 0x89]), 0x23D1, self.pid, 0xBEEF)
        if sub == 0x71:
            text = time.strftime("%Y-%m-%d %H:%M", time.gmtime(self.start)).encode("ascii")
            return bytes([OK, sub, len(text)]) + text
        if sub == 0x16:
            return channel_list(OK, sub, self.channels())
        if sub == 0x30 and len(body) >= 3:
            number = struct.unpack_from("<H", body, 1)[0]
            info = self.channels().get(number)
            if info is None:
                return bytes([BAD_CHANNEL])
            name, unit, mtype, dtype, lo, hi, _ = info
            f = FORMATS[dtype][1]
            return bytes([OK, sub]) + struct.pack("<HB", number, 1) + fixed(name, 40) + fixed(unit, 30, "utf-16-le") + bytes([mtype, dtype]) + struct.pack("<" + f + f, lo, hi)
        return bytes([BAD_PARAM])

    def cmd_39(self, body):                     # adjustment values, behind the PIN
        if not self.with_adjust:
            return None
        if len(body) < 5 or struct.unpack_from("<I", body)[0] != ADJ_PIN:
            return bytes([BAD_PIN])
        sub, args = body[4], body[5:]
        if sub == 0x00:
            return bytes([OK, sub, len(self.adjust)]) + bytes(sorted(self.adjust))
        entry = self.adjust.get(args[0] if sub == 0x01 else (args[1] if len(args) > 1 else -1))
        if entry is None:
            return bytes([BAD_PARAM])
        name, dtype, value, lo, hi = entry
        f = FORMATS[dtype]
        if sub == 0x01:
            return bytes([OK, sub, args[0], dtype]) + struct.pack(f, value) + struct.pack(f, lo) + struct.pack(f, hi) + fixed(name, 40)
        if sub == 0x10 and len(args) >= 3 + SIZES[dtype] and args[2] == dtype:
            new = struct.unpack_from(f, args, 3)[0]
            if not lo <= new <= hi:
                return bytes([BAD_PARAM])
            entry[2] = new
            return bytes([OK, sub])
        return bytes([BAD_PARAM])

    def cmd_21(self, body):                     # E2 read
        addr, length = struct.unpack_from("<HB", body)
        if addr + length > len(self.e2):
            return bytes([BAD_PARAM])
        return bytes([OK]) + bytes(self.e2[addr:addr + length])

    def cmd_22(self, body):                     # E2 write
        addr, length = struct.unpack_from("<HB", body)
        if addr + length > len(self.e2) or len(body) != 3 + length:
            return bytes([BAD_PARAM])
        self.e2[addr:addr + length] = body[3:]
        return bytes([OK])

    def cmd_42(self, body):                     # test command, behind the PIN
        if len(body) < 5 or struct.unpack_from("<I", body)[0] != ADJ_PIN:
            return bytes([BAD_PIN])
        if body[4] == 0x25:                     # manufacturing reset
            self.e2 = bytearray(256)
            return bytes([OK, 0x25])
        return bytes([BAD_PARAM])

    def cmd_37(self, body):                     # firmware update: init gives the block length
        if body[:1] == b"\x01" and len(body) >= 12:
            size, version, stamp, crc = struct.unpack_from("<IBIH", body, 1)
            self.fw = {"size": size, "version": version, "crc": crc, "data": bytearray()}
            return bytes([OK]) + struct.pack("<H", BLOCK_LEN)
        if body[:1] == b"\x10" and self.fw is not None and len(body) >= 3:
            length = struct.unpack_from("<H", body, 1)[0]
            block, fw = body[3:3 + length], self.fw
            if len(block) != length or len(fw["data"]) + length > fw["size"]:
                return bytes([BAD_PARAM])
            fw["data"] += block
            if len(fw["data"]) == fw["size"]:
                self.fw = None
                if crc16(fw["data"]) != fw["crc"]:
                    return bytes([FW_CRC])
                self.sw_version = fw["version"]
                if self.fw_out:
                    with open(self.fw_out, "wb") as f:
                        f.write(fw["data"])
            return bytes([OK])
        return bytes([BAD_PARAM])


def frame_length(buf):
    if len(buf) < 8:
        return None
    return buf[6] + 12 if buf[1] == 0x10 else (buf[6] | buf[7] << 8) + 13


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--dir", required=True, help="folder of device nodes (the setting L2P_HID_DEVICES)")
    parser.add_argument("--pid", default="0660", help="USB product id, hex (default 0660, a T660)")
    parser.add_argument("--no-adjust", action="store_true", help="leave the adjustment command unanswered")
    parser.add_argument("--fw-out", help="write a received firmware image here")
    parser.add_argument("--unplug-after", type=float, help="remove the device node after this many seconds")
    args = parser.parse_args()
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    master, path, _slave = open_pty()
    os.makedirs(args.dir, exist_ok=True)
    node = os.path.join(args.dir, "?hid#vid_23d1&pid_%s" % args.pid.lower())
    if os.path.lexists(node):
        os.remove(node)
    os.symlink(path, node)
    print(node, flush=True)
    if args.unplug_after:
        threading.Timer(args.unplug_after, os.remove, [node]).start()
    device = Device(int(args.pid, 16), not args.no_adjust, args.fw_out)
    try:
        serve(master, device.answer, frame_length)
    finally:
        if os.path.lexists(node):
            os.remove(node)


if __name__ == "__main__":
    sys.exit(main())
