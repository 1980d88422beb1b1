#!/usr/bin/env bash
# The start: builds the app, makes sure the stand-in web service runs on 127.0.0.1:5080 (started
# here if it is not, and left running so that accounts outlive the app; its log is service.log,
# `bash example/start.sh stop` stops it), then runs the app on the stand-in device, which reads
# commands on standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ "${1:-}" = stop ]; then
  [ -f service.pid ] && kill "$(cat service.pid)" && rm service.pid
  exit 0
fi
dotnet build example/Example.csproj -nologo -v q >&2
if ! curl -s -o /dev/null http://127.0.0.1:5080/; then
  dotnet build stubs/Server/Server.csproj -nologo -v q >&2
  nohup dotnet stubs/Server/bin/Debug/net10.0/Dalvaren.StubServer.dll --urls http://127.0.0.1:5080 > service.log 2>&1 &
  echo $! > service.pid
  until curl -s -o /dev/null http://127.0.0.1:5080/; do sleep 0.2; done
fi
DALVAREN_BASE_URL=http://127.0.0.1:5080/ dotnet example/bin/Debug/net10.0/Example.dll
