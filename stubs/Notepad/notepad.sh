#!/bin/sh
# Stand-in for Windows' text editor (notepad.exe): what DSD Interface and DSD TCP start by that
# name ("notepad.exe FILE"). A script, so that Mono runs it from the PATH; it starts the editor
# window (TextEdit.exe) beside it.
exec mono "$(dirname "$0")/TextEdit.exe" "$@"
