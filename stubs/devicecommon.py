"""Shared parts of the device stand-ins: the frame CRC and a raw pseudo-terminal to talk on."""
import os
import select
import struct
import tty


def crc16(data):
    """CRC-CCITT, reflected (0x8408), started at 0xFFFF, no final XOR: the frames' CRC."""
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0x8408 if crc & 1 else crc >> 1
    return crc


def fixed(text, size, encoding="ascii"):
    """text in a zero-padded field of size bytes"""
    return text.encode(encoding)[:size].ljust(size, b"\0")


def seal(frame):
    """frame up to and including 0x03, completed with its CRC (low byte first) and 0x04"""
    crc = crc16(frame)
    return frame + bytes([crc & 0xFF, crc >> 8, 0x04])


def channel_list(status, sub, numbers):
    """payload of an available-channels reply: count, then each number low byte first"""
    numbers = sorted(numbers)
    return bytes([status, sub, len(numbers)]) + b"".join(struct.pack("<H", n) for n in numbers)


def open_pty():
    """A pty in raw mode; returns (master fd, slave path). The slave fd stays open so its
    settings last."""
    master, slave = os.openpty()
    tty.setraw(slave)
    return master, os.ttyname(slave), slave


def serve(master, handle, frame_length):
    """Reads frames from master, hands each whole one to handle() and writes its answer back.
    frame_length(buf) gives the length of the frame at the start of buf, or None if unknown yet."""
    buf = b""
    while True:
        r, _, _ = select.select([master], [], [], 0.5)
        if not r:
            buf = b""          # a frame never spans a pause
            continue
        try:
            buf += os.read(master, 4096)
        except OSError:
            return
        while buf:
            if buf[0] != 0x01:
                buf = buf[1:]
                continue
            n = frame_length(buf)
            if n is None or len(buf) < n:
                break
            frame, buf = buf[:n], buf[n:]
            if frame[-1] != 0x04 or frame[-4] != 0x03 or crc16(frame[:-3]) != frame[-3] | (frame[-2] << 8):
                continue        # a damaged frame gets no answer, as on a bus
            answer = handle(frame)
            if answer:
                os.write(master, answer)
