#!/usr/bin/env python3
"""Stand-in for a BRITERIX device (a MARWIS, class A) on a serial line.

It opens a pseudo-terminal, prints the port path to give the program (and writes it to
--port-file), and answers every request addressed to it from its own state: status, reset,
versions, device info, channels with changing values, the monitor, a configuration memory laid out
by the BRITERIX_Command addresses, firmware update and the MARWIS test requests with the profiles
it keeps. A frame with a wrong CRC gets no answer; an unknown command gets status 0x10. With
--header-only every answer breaks off after its 7 header bytes, as on a line that drops out.
Mono's SerialPort needs bin/libptyshim.so preloaded to open the pty (README)."""
import argparse
import signal
import math
import struct
import sys
import time

from devicecommon import channel_list, crc16, fixed, open_pty, seal, serve

OK, UNKNOWN_CMD, BAD_PARAM, BAD_PIN, BAD_ADDR, BAD_CHANNEL, NOT_NOW, FW_CRC = 0, 0x10, 0x11, 0x14, 0x23, 0x24, 0x25, 0x81
CONFIG_PIN, TEST_PIN = 0x2209, 0x7322
PROTECTED = 14          # the version block and the device id take the PIN write
BLOCK_LEN = 128
# data types of the frames
F32, U16, U32 = 22, 18, 20


def default_config():
    mem = bytearray(177)
    struct.pack_into("<HHHBBBBBH", mem, 0, 4711, 1226, 0x2345, 3, 2, 0x12, 0x21, 1, 5)
    mem[13] = 1
    mem[14:54] = fixed("MARWIS stand-in", 40)
    mem[54] = 3
    struct.pack_into("<f", mem, 60, 35.0)
    struct.pack_into("<f", mem, 65, 20.0)
    return mem


class Device:
    def __init__(self, addr, fw_out, header_only=False):
        self.addr = addr
        self.fw_out = fw_out
        self.header_only = header_only
        self.start = time.time()
        self.config = default_config()
        self.last_status = OK
        self.test_mode = self.suspend = False
        self.profiles = {i: {"name": fixed("Profile %d" % i, 16), "duration": 10,
                             "data": bytes((i * 16 + n) & 0xFF for n in range(64))} for i in range(4)}
        self.cal = None
        self.fw = None
        self.counter = 0

    # channel number -> (name, unit, measure type, data type, min, max, value function)
    def channels(self):
        t = time.time() - self.start
        self.counter += 1
        return {
            100: ("Surface Temp", "degC", 0x10, F32, -40.0, 80.0, 2.0 + 3.0 * math.sin(t / 10.0)),
            110: ("Water Film", "um", 0x10, U16, 0, 6000, int(500 + 100 * math.sin(t / 7.0))),
            900: ("Counter", "", 0x10, U32, 0, 0xFFFFFFFF, self.counter),
        }

    def answer(self, frame):
        to = frame[2] | frame[3] << 8
        if to != self.addr:
            return None
        cmd, ver, body = frame[8], frame[9], frame[10:-4]
        handler = getattr(self, "cmd_%02x" % cmd, None)
        payload = handler(body) if handler else bytes([UNKNOWN_CMD])
        if cmd != 0x26:
            self.last_status = payload[0]
        out = bytes([0x01, 0x10, frame[4], frame[5], self.addr & 0xFF, self.addr >> 8, len(payload) + 2, 0x02, cmd, ver]) + payload + b"\x03"
        return seal(out)[:7] if self.header_only else seal(out)

    def cmd_26(self, body):                     # status
        return bytes([OK, self.last_status])

    def cmd_25(self, body):                     # reset: SW, factory, magic
        if not body or body[0] not in (0x10, 0x11, 0x13):
            return bytes([BAD_PARAM])
        if body[0] == 0x11:
            self.config = default_config()
        self.start = time.time()
        return bytes([OK, body[0]])

    def cmd_20(self, body):                     # HW/SW version
        return bytes([OK, self.config[8], self.config[9], 0, 0])

    def cmd_2d(self, body):                     # device info
        if not body:
            return bytes([BAD_PARAM])
        sub = body[0]
        if sub == 0x10:
            return bytes([OK, sub]) + fixed("MARWIS", 40)
        if sub == 0x11:
            return bytes([OK, sub]) + bytes(self.config[14:54])
        if sub == 0x12:
            return bytes([OK, sub, self.config[8], self.config[9], 0])
        if sub == 0x13:
            return bytes([OK, sub]) + bytes(self.config[0:13])
        if sub == 0x16:
            return channel_list(OK, sub, self.channels())
        if sub == 0x30 and len(body) >= 3:
            number = struct.unpack_from("<H", body, 1)[0]
            info = self.channels().get(number)
            if info is None:
                return bytes([BAD_CHANNEL])
            name, unit, mtype, dtype, lo, hi, _ = info
            fmt = {F32: "<ff", U16: "<HH", U32: "<II"}[dtype]
            return bytes([OK, sub]) + struct.pack("<H", number) + fixed(name, 20) + fixed(unit, 15) + bytes([mtype, dtype]) + struct.pack(fmt, lo, hi)
        if sub == 0x40:
            return bytes([OK, sub, 0x13])
        return bytes([BAD_PARAM])

    def cmd_23(self, body):                     # channel data
        if len(body) < 2:
            return bytes([BAD_PARAM])
        if self.suspend:
            return bytes([NOT_NOW])
        number = struct.unpack_from("<H", body)[0]
        info = self.channels().get(number)
        if info is None:
            return bytes([BAD_CHANNEL])
        dtype, value = info[3], info[6]
        return bytes([OK]) + struct.pack("<H", number) + bytes([dtype]) + struct.pack({F32: "<f", U16: "<H", U32: "<I"}[dtype], value)

    def cmd_2a(self, body):                     # monitor
        line = body.decode("ascii", "replace").strip()
        if line == "V":
            text = "MARWIS stand-in, SW %d.%d\r\n" % (self.config[9] >> 4, self.config[9] & 0xF)
        elif line == "T":
            text = "uptime %d s\r\n" % (time.time() - self.start)
        else:
            text = "unknown monitor command '%s'\r\n" % line
        return bytes([OK]) + text.encode("ascii")

    def config_range(self, addr, length):
        return addr + length <= len(self.config)

    def cmd_21(self, body):                     # read configuration
        if len(body) < 3:
            return bytes([BAD_PARAM])
        addr, length = struct.unpack_from("<HB", body)
        if not self.config_range(addr, length):
            return bytes([BAD_ADDR])
        return bytes([OK]) + struct.pack("<HB", addr, length) + bytes(self.config[addr:addr + length])

    def write_config(self, body, pin_given):
        if len(body) < 3:
            return bytes([BAD_PARAM])
        addr, length = struct.unpack_from("<HB", body)
        data = body[3:3 + length]
        if len(data) != length or not self.config_range(addr, length):
            return bytes([BAD_ADDR])
        if addr < PROTECTED and not pin_given:
            return bytes([BAD_PIN])
        self.config[addr:addr + length] = data
        return bytes([OK])

    def cmd_22(self, body):                     # write configuration
        return self.write_config(body, False)

    def cmd_f0(self, body):                     # write configuration with PIN
        if len(body) < 2 or struct.unpack_from("<H", body)[0] != CONFIG_PIN:
            return bytes([BAD_PIN])
        return self.write_config(body[2:], True)

    def cmd_37(self, body):                     # firmware update
        if body[:1] == b"\x01" and len(body) >= 14:
            size, version, stamp, crc, reboot, force = struct.unpack_from("<IBIHBB", body, 1)
            self.fw = {"size": size, "version": version, "crc": crc, "reboot": reboot, "data": bytearray()}
            return bytes([OK, 0x01]) + struct.pack("<H", BLOCK_LEN)
        if body[:1] == b"\x10" and len(body) >= 7 and self.fw is not None:
            length, offset = struct.unpack_from("<HI", body, 1)
            block = body[7:7 + length]
            fw = self.fw
            if offset != len(fw["data"]) or len(block) != length or offset + length > fw["size"]:
                return bytes([BAD_PARAM])
            fw["data"] += block
            if len(fw["data"]) == fw["size"]:
                self.fw = None
                if crc16(fw["data"]) != fw["crc"]:
                    return bytes([FW_CRC])
                self.config[9] = fw["version"]
                if self.fw_out:
                    with open(self.fw_out, "wb") as f:
                        f.write(fw["data"])
                if fw["reboot"]:
                    self.start = time.time()
            return bytes([OK, 0x10])
        return bytes([BAD_PARAM])

    def cmd_42(self, body):                     # MARWIS test requests
        if len(body) < 3 or struct.unpack_from("<H", body)[0] != TEST_PIN:
            return bytes([BAD_PIN])
        op, args = body[2], body[3:]
        if op in (0x10, 0x11):
            self.test_mode = op == 0x10
            return bytes([OK, op])
        if op in (0x20, 0x21):
            self.suspend = op == 0x20
            return bytes([OK, op])
        if op == 0x38:
            if self.cal is None:
                return bytes([OK, op, 0, 0, 0])
            pid, begin, duration = self.cal
            progress = min(100, int(100 * (time.time() - begin) / max(duration, 1)))
            return bytes([OK, op, pid, 2 if progress >= 100 else 1, progress])
        if not args or args[0] > 10:
            return bytes([BAD_PARAM])
        pid, profile = args[0], self.profiles.get(args[0])
        if op == 0x37 and len(args) >= 19:
            if profile is not None and not args[2]:
                return bytes([NOT_NOW])     # an existing profile needs "user overwrite"
            old = profile["data"] if profile else bytes(64)
            self.profiles[pid] = {"name": bytes(args[3:19]), "duration": args[1], "data": old}
            self.cal = (pid, time.time(), args[1])
            return bytes([OK, op, pid])
        if op == 0x39 and len(args) >= 2 and len(args) == 2 + args[1]:
            name = profile["name"] if profile else fixed("Profile %d" % pid, 16)
            self.profiles[pid] = {"name": name, "duration": profile["duration"] if profile else 10, "data": bytes(args[2:])}
            return bytes([OK, op, pid])
        if profile is None:
            return bytes([BAD_PARAM])
        if op == 0x35:
            return bytes([OK, op, pid, profile["duration"]]) + profile["name"]
        if op == 0x36:
            return bytes([OK, op, pid, len(profile["data"])]) + profile["data"]
        return bytes([BAD_PARAM])


def frame_length(buf):
    return buf[6] + 12 if len(buf) >= 7 else None


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--addr", default="A001", help="own address, hex (default A001)")
    parser.add_argument("--port-file", help="also write the port path here")
    parser.add_argument("--fw-out", help="write a received firmware image here")
    parser.add_argument("--header-only", action="store_true", help="send only the first 7 bytes of each answer")
    args = parser.parse_args()
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    master, path, _slave = open_pty()
    device = Device(int(args.addr, 16), args.fw_out, args.header_only)
    if args.port_file:
        with open(args.port_file, "w") as f:
            f.write(path)
    print(path, flush=True)
    serve(master, device.answer, frame_length)


if __name__ == "__main__":
    sys.exit(main())
