#!/bin/sh
# Builds and runs every test under Mono in a virtual X display, with a window manager there
# (without one a window cannot be minimized).
cd "$(dirname "$0")/.." && exec xvfb-run -a sh -c 'openbox >/dev/null 2>&1 & MONO_IOMAP=all dotnet test "$@"' run "$@"
