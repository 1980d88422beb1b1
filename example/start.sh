#!/usr/bin/env bash
# The start: builds the app, runs the stand-in web service on 127.0.0.1:5080 (its log in
# service.log) and the app on the stand-in device, which reads commands on standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -nologo -v q >&2
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
dotnet stubs/Server/bin/Debug/net10.0/Dalvaren.StubServer.dll --urls http://127.0.0.1:5080 > service.log 2>&1 &
server=$!
trap 'kill $server' EXIT
until curl -s -o /dev/null http://127.0.0.1:5080/; do sleep 0.2; done
DALVAREN_BASE_URL=http://127.0.0.1:5080/ dotnet example/bin/Debug/net10.0/Example.dll
