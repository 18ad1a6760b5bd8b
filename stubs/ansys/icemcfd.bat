#!/usr/bin/env bash
# Stand-in for ANSYS ICEM CFD (icemcfd.bat), written for GH_IxviRenCFD: it meshes nothing.
# It records its command line and the replay script it was given in icemcfd.log in the working
# directory, writes the Fluent mesh file that the script asks for (a header only) and exits 0.
log=icemcfd.log
echo "icemcfd.bat $*" >> "$log"
script=""
while [ $# -gt 0 ]; do
  case "$1" in -script) script="$2"; shift ;; esac
  shift
done
if [ -n "$script" ] && [ -f "$script" ]; then
  echo "--- $script" >> "$log"
  cat "$script" >> "$log"
  # the replay script gives paths in Tcl braces, {...}, which may hold spaces
  msh=$(grep -oE '\{[^{}]+\.msh\}|[^ "{}]+\.msh' "$script" | tail -n 1)
  msh=${msh#\{}; msh=${msh%\}}
  [ -n "$msh" ] && printf '(0 "mesh written by the icemcfd.bat stand-in from %s")\n(2 3)\n' "$script" > "$msh"
fi
exit 0
