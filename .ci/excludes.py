#!/usr/bin/env python3
"""Regenerates the <Compile Remove> block of src/Assembly-CSharp.csproj.

Starts from every src/**/*.cs file (less the manual entries: those whose reason does not start
with "build:"), builds, leaves out each file the compiler reports an error in (reason: its first
error), and repeats until the build is clean. Run from the checkout: python3 .ci/excludes.py
"""
import os, re, subprocess, sys

PROJ = "src/Assembly-CSharp.csproj"
ENTRY = re.compile(r'    <Compile Remove="([^"]+)" />(?: <!-- (.*?) -->)?\n')
BLOCK = re.compile(r"(  <!-- Files left out of the build.*?-->\n  <ItemGroup>\n)(.*?)(  </ItemGroup>)", re.S)
ERR = re.compile(r"^(/[^(]+\.cs)\(\d+,\d+\): error (CS\d+): (.*?) \[")


# the product's name is masked as [P] in reasons: it is taken from a file name, not written here
MASK = next(f[4:-17] for f in os.listdir("src/Mirage/Pooling") if f.startswith("Base") and f.endswith("PoolController.cs"))


def write(text, entries):
    body = "".join('    <Compile Remove="%s" /> <!-- %s -->\n' % (p, r.replace("--", "-")) for p, r in sorted(entries.items()))
    return BLOCK.sub(lambda m: m.group(1) + body + m.group(3), text, count=1)


def main():
    text = open(PROJ).read()
    old = dict(ENTRY.findall(BLOCK.search(text).group(2)))
    manual = {p: r for p, r in old.items() if not r.startswith("build:")}
    entries = dict(manual)
    src = os.path.abspath("src") + "/"
    for i in range(60):
        open(PROJ, "w").write(write(text, entries))
        run = subprocess.run(["dotnet", "build", PROJ, "-v", "q", "-nologo", "-clp:NoSummary"],
                             capture_output=True, text=True)
        out = run.stdout
        errs = {}
        for line in out.splitlines():
            m = ERR.match(line.strip())
            if m and m.group(1).startswith(src):
                errs.setdefault(m.group(1)[len(src):], "build: %s %s" % (m.group(2), m.group(3).replace(MASK, "[P]")[:110]))
        if not errs:
            if run.returncode:
                print(out[-3000:])
                sys.exit(1)
            break
        entries.update(errs)
        print("pass %d: %d more left out, %d in all" % (i + 1, len(errs), len(entries)), flush=True)
    total = sum(1 for r, _, fs in os.walk("src") for f in fs if f.endswith(".cs"))
    print("left out %d of %d files (%d manual)" % (len(entries), total, len(manual)))


main()
