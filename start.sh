#!/usr/bin/env bash
# Starts the replacement restaurant server on this machine's loopback address, then the app's
# console host pointed at it; type commands into the host (see README). Ends the server on exit.
set -euo pipefail
cd "$(dirname "$0")"
port=${MINONIA_PORT:-8105}
dotnet build MinoNia.sln -v q -nologo -clp:ErrorsOnly
mailport=${MINONIA_SMTP_PORT:-2525}
Logging__LogLevel__Default=Warning RESTAURANT_SMTP_PORT=$mailport \
  dotnet stubs/RestaurantServer/bin/Debug/net10.0/RestaurantServer.dll --urls "http://127.0.0.1:$port" &
server=$!
trap 'kill $server' EXIT
until curl -sf "http://127.0.0.1:$port/api/op/getTerminalInfo" -o /dev/null; do sleep 0.2; done
export MINONIA_DEMO_URL="http://127.0.0.1:$port" MINONIA_PUSH_URL="http://127.0.0.1:$port/api/notifications/"
export MINONIA_SMTP_HOST=127.0.0.1 MINONIA_SMTP_PORT=$mailport MINONIA_LOGS_MAIL_TO=${MINONIA_LOGS_MAIL_TO:-support@restaurant.example}
dotnet host/MinoNia.ConsoleHost/bin/Debug/net10.0/MinoNia.ConsoleHost.dll
