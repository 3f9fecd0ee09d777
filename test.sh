#!/usr/bin/env bash
# Builds, starts the leave API stand-in (stubs/LeaveApi), runs the tests against it, stops it.
cd "$(dirname "$0")"
# On Linux this exits 4 when browsers could not be made to trust the certificate; .NET trusts it.
dotnet dev-certs https --trust > /dev/null 2>&1
dotnet build stubs/LeaveApi && dotnet build tests/IxmeLor.Tests || exit 1
dotnet stubs/LeaveApi/bin/Debug/net10.0/LeaveApi.dll > stubs/LeaveApi/bin/leaveapi.log 2>&1 &
stub=$!
trap 'kill $stub' EXIT
for i in $(seq 60); do curl -sk -o /dev/null -X POST https://localhost:6001/api/Auth && break; sleep 1; done
dotnet test tests/IxmeLor.Tests --no-build
