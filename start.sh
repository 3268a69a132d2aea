#!/usr/bin/env bash
# Builds Telsalia, starts the stand-in Battle.net server (stubs/BnetServer) on loopback port 6112,
# and runs Telsalia from its build folder; arguments go to Telsalia.
cd "$(dirname "$0")" || exit 1
dotnet build src/Telsalia.csproj -nologo -v q && dotnet build stubs/BnetServer/BnetServer.csproj -nologo -v q || exit 1
mono stubs/BnetServer/bin/Debug/net48/BnetServer.exe &
server=$!
trap 'kill $server' EXIT
cd src/bin/Debug/net48 && MONO_IOMAP=all mono Telsalia.exe "$@"
