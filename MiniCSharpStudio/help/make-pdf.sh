#!/bin/sh
# Makes the help PDFs from the text sources (groff and ghostscript from Debian); run in this folder.
set -e
for n in MiniCSharpApplication MiniCSharpReference; do
  { printf '.pl 11i\n.po 0.8i\n.ll 6.9i\n.ft CR\n.ps 9\n.vs 11.5\n.nf\n'
    sed -e 's/\\/\\e/g' -e "s/'/\\\\(aq/g" -e 's/`/\\(ga/g' -e 's/-/\\-/g' -e 's/^\./\\\&./' $n.txt; } | groff -Tps -P-pletter | ps2pdf - $n.pdf
done
