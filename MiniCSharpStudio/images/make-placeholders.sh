#!/bin/sh
# Makes the placeholder art (the original art is missing): plain 16x16 outlines for the
# bitmaps of Resources.resx, a plain icon, and plain error/warning squares; run in this folder.
set -e
C="convert -define png:exclude-chunk=date,time"
for n in BuildIcon CancelBuildIcon CDharpProjectIcon ClosedFolderIcon CopyIcon Cross CSharpFileIcon \
  CutIcon DeleteIcon ErrorListIcon FindIcon NewItemIcon NewProjectIcon OpenedFolderIcon OpenIcon \
  OutputIcon PasteIcon ProjectExplorerIcon PropertiesIcon RedoIcon RefreshIcon ReplaceIcon RunIcon \
  SaveAllIcon SaveIcon ToolsIcon UndoIcon; do
  $C -size 16x16 xc:none -fill none -stroke '#808080' -draw 'rectangle 2,2 13,13' "PNG32:$n.png"
done
$C -size 16x16 xc:none -fill '#C00000' -draw 'rectangle 3,3 12,12' PNG32:ErrorSmallIcon.png
$C -size 16x16 xc:none -fill '#E0C000' -draw 'rectangle 3,3 12,12' PNG32:WarningSmallIcon.png
$C -size 32x32 xc:'#3060A0' MiniCSharpIcon32.png
$C -size 16x16 xc:'#3060A0' MiniCSharpIcon16.png
$C MiniCSharpIcon16.png MiniCSharpIcon32.png MiniCSharpIcon.ico
rm MiniCSharpIcon16.png MiniCSharpIcon32.png
$C -size 8x8 xc:none -fill none -stroke '#404040' -draw 'rectangle 0,0 7,7' PNG32:../../DTEnv/images/CloseButton.png
# ErrorListView.resx: an ImageListStreamer can only be stored serialized, so Mono writes it.
mcs -nologo -out:/tmp/MakeImageStream.exe -r:System.Windows.Forms.dll -r:System.Drawing.dll MakeImageStream.cs
mono /tmp/MakeImageStream.exe ErrorSmallIcon.png WarningSmallIcon.png ../ErrorListView.resx
