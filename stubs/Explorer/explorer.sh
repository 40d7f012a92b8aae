#!/bin/sh
# Stand-in for the Windows file manager (explorer.exe): what the recorders start by that name
# ("explorer.exe FOLDER"). A script, so that Mono runs it from the PATH; it starts the folder
# window (FolderView.exe) beside it.
exec mono "$(dirname "$0")/FolderView.exe" "$@"
