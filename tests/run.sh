#!/usr/bin/env bash
# Builds everything, serves what the tests call on loopback ports, runs all tests, and stops the servers.
set -eu
cd "$(dirname "$0")/.."
dotnet build CodeKeep.slnx -v q -nologo
validation=002_ExtensionsValidation/bin/Debug/net48/Thinktecture.Tools.Web.Services.Extensions.Validation.dll
example=002_ExtensionsValidation/example
pids=()
trap 'kill ${pids[@]} 2>/dev/null; wait' EXIT
serve() { ./serve.sh "$@" > /dev/null 2>&1 & pids+=($!); }
serve 18080 stubs/CodeKeepService/app stubs/CodeKeepService/bin/Debug/net48/CodeKeepService.StandIn.dll
serve 18081 $example/attribute $example/Calc.wsdl $example/Calc.xsd $validation
serve 18082 $example/config $example/Calc.wsdl $example/Calc.xsd $validation
serve 18083 tests/data/broken $example/config/Calc.asmx $validation
for port in 18080 18081 18082 18083; do
  timeout 60 bash -c "while [[ \$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$port/) =~ ^(000|502)$ ]]; do sleep 0.5; done"
done
export HOME=$(mktemp -d)
timeout 1500 xvfb-run -a dotnet test tests/Tests.csproj --no-build -nologo
