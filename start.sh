#!/usr/bin/env bash
# Starts the stand-in score server (stubs/ScoreServer) on 127.0.0.1:$SCORE_PORT (8125 unless
# set), unless one already answers there, then the game with http_proxy pointing at it.
set -e
cd "$(dirname "$0")"
port=${SCORE_PORT:-8125}
dotnet build stubs/ScoreServer -v q -nologo
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  nohup dotnet stubs/ScoreServer/bin/Debug/net10.0/ScoreServer.dll "$port" > /dev/null 2>&1 &
  sleep 1
fi
http_proxy=http://127.0.0.1:$port dotnet run --project src
