#!/usr/bin/env bash
# Stand-in for MonoGame's native libraries on arm64 (SDL2, OpenAL, FreeImage, FreeType) and for
# its mgcb-ffprobe / mgcb-ffmpeg tool packages, which NuGet does not serve: installs Debian's
# packages and makes Debian's ffprobe and ffmpeg reachable under the names the content builder runs.
set -e
export DEBIAN_FRONTEND=noninteractive
pkgs="xvfb xauth libgl1-mesa-dri fontconfig fonts-dejavu-core ffmpeg libsdl2-2.0-0 libopenal-dev libfreeimage-dev libfreetype6"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update -q
  apt-get install -y -q $pkgs
fi
ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
