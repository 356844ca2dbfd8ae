#!/usr/bin/env python3
# Writes placeholder XACT audio files for the game: one global settings file (.xgs)
# and, per sound bank, an .xsb/.xwb pair in which every cue plays 0.1 s of silence
# (16-bit mono PCM, 22050 Hz). The layout is the one MonoGame's XACT readers
# (AudioEngine, SoundBank, WaveBank) parse. No tool builds XACT projects here, so
# these stand in for the real banks; run it from anywhere and it writes next to itself.
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
RATE = 22050
SILENCE = bytes(2 * RATE // 10)  # 0.1 s of 16-bit mono zeros
VOL_0DB = 180                    # XACT volume byte for 0 dB

# name, parent, flags (1 = background music, 2 = public)
CATEGORIES = [("Global", 0xFFFF, 2), ("Default", 0, 2), ("Music", 0, 3)]
# XACT's standard variables: name, flags (1 public, 2 read-only, 4 per cue, 8 reserved), init, min, max
VARIABLES = [
    ("SpeedOfSound", 1 | 8, 343.5, 0.0, 1000000.0),
    ("ReleaseTime", 1 | 2 | 4 | 8, 0.0, 0.0, 15000.0),
    ("AttackTime", 1 | 2 | 4 | 8, 0.0, 0.0, 15000.0),
    ("NumCueInstances", 1 | 2 | 4 | 8, 0.0, 0.0, 1024.0),
    ("Distance", 1 | 4 | 8, 0.0, 0.0, 3.4028235e38),
    ("DopplerPitchScalar", 1 | 4 | 8, 1.0, 0.0, 4.0),
    ("OrientationAngle", 1 | 4 | 8, 0.0, -180.0, 180.0),
]

# sound bank file, wave bank file (its name is the bank name), category, cue names
BANKS = [
    ("MMScreen", "MMScreen", 2, ["Background Music"]),
    ("Sound Bank", "Wave Bank", 1, ["Plucky Daisy", "Game Over", "Drum Roll", "Drum Roll Fade",
                                    "Big Crash", "Cowbell Ring", "Splat Hat", "Bite Toms", "Heart"]),
    ("TScreen", "TScreen", 2, ["Background Music"]),
]


def name64(s):
    return s.encode().ljust(64, b"\0")


def write(name, data):
    with open(os.path.join(HERE, name), "wb") as f:
        f.write(data)


def make_xgs():
    cats = b"".join(struct.pack("<BHHBHBB", 255, 0, 0, 0, parent, VOL_0DB, flags)
                    for _, parent, flags in CATEGORIES)
    vars_ = b"".join(struct.pack("<Bfff", fl, init, lo, hi) for _, fl, init, lo, hi in VARIABLES)
    cat_names = b"".join(n.encode() + b"\0" for n, _, _ in CATEGORIES)
    var_names = b"".join(n.encode() + b"\0" for n, *_ in VARIABLES)
    o_cats = 77
    o_vars = o_cats + len(cats)
    o_cat_names = o_vars + len(vars_)
    o_var_names = o_cat_names + len(cat_names)
    header = struct.pack("<4sHHHIIB", b"XGSF", 46, 42, 0, 0, 0, 1)
    header += struct.pack("<7H", len(CATEGORIES), len(VARIABLES), 0, 0, 0, 0, 0)  # no RPCs, no DSP
    header += struct.pack("<11I", o_cats, o_vars, 0, 0, 0, 0, o_cat_names, o_var_names, 0, 0, 0)
    write("Goblin Stomp Sound.xgs", header + cats + vars_ + cat_names + var_names)


def make_xwb(bank, count):
    entries = b"".join(struct.pack("<6I", (len(SILENCE) // 2) << 4,
                                   (1 << 31) | (2 << 23) | (RATE << 5) | (1 << 2),  # 16-bit, align 2, mono, PCM
                                   i * len(SILENCE), len(SILENCE), 0, 0) for i in range(count))
    o_data, o_entries = 52, 52 + 96
    o_play = o_entries + len(entries)
    # flags, entry count, bank name, entry size, entry name size, alignment, compact format, build time
    data = struct.pack("<II64sIIIIQ", 0, count, name64(bank), 24, 64, 2, 0, 0)
    play = SILENCE * count
    header = struct.pack("<4sII10I", b"WBND", 46, 44, o_data, len(data), o_entries, len(entries),
                         0, 0, 0, 0, o_play, len(play))
    write(bank + ".xwb", header + data + entries + play)


def make_xsb(bank, wave_bank, category, cues):
    names = b"".join(c.encode() + b"\0" for c in cues)
    o_wb = 74 + 64
    o_cues = o_wb + 64
    o_names = o_cues + 5 * len(cues)
    o_sounds = o_names + len(names)
    cue_table = b"".join(struct.pack("<BI", 0, o_sounds + 12 * i) for i in range(len(cues)))
    # simple sound: flags, category, volume, pitch, priority, entry size, track, wave bank index
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, category, VOL_0DB, 0, 0, 12, i, 0) for i in range(len(cues)))
    header = struct.pack("<4sHHHIIB", b"SDBK", 46, 43, 0, 0, 0, 1)
    header += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, len(cues), len(names), 0)
    header += struct.pack("<10I", o_cues, 0, o_names, 0, 0, 0, o_wb, 0, 0, o_sounds)
    write(bank + ".xsb", header + name64(bank) + name64(wave_bank) + cue_table + names + sounds)


make_xgs()
for bank, wave_bank, category, cues in BANKS:
    make_xsb(bank, wave_bank, category, cues)
    make_xwb(wave_bank, len(cues))
