#!/usr/bin/env bash
# Starts the leave API stand-in (stubs/LeaveApi) in the background and the client on http://localhost:5000.
cd "$(dirname "$0")"
dotnet dev-certs https --trust > /dev/null 2>&1
dotnet build stubs/LeaveApi || exit 1
dotnet stubs/LeaveApi/bin/Debug/net10.0/LeaveApi.dll &
stub=$!
trap 'kill $stub' EXIT
dotnet run --project IxmeLor --urls http://localhost:5000
