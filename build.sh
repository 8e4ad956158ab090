#!/usr/bin/env bash
# ./build.sh               restore and build Enterprise.sln
# ./build.sh test          build, then run every tests/* assembly under Mono with xunit.console
# ./build.sh start NAME    start one program in the foreground (see README.md)
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
XUNIT_VERSION=2.9.3

build() {
    dotnet build Enterprise.sln -nologo -v:q -clp:NoSummary "$@"
}

xunit_console() {
    local exe="$HOME/.nuget/packages/xunit.runner.console/$XUNIT_VERSION/tools/net472/xunit.console.exe"
    if [ ! -f "$exe" ]; then
        local tmp; tmp="$(mktemp -d)"
        cat > "$tmp/fetch.csproj" <<XML
<Project Sdk="Microsoft.NET.Sdk"><PropertyGroup><TargetFramework>netstandard2.0</TargetFramework></PropertyGroup>
<ItemGroup><PackageDownload Include="xunit.runner.console" Version="[$XUNIT_VERSION]" /></ItemGroup></Project>
XML
        dotnet restore "$tmp/fetch.csproj" -v:q >/dev/null
        rm -rf "$tmp"
    fi
    echo "$exe"
}

run_tests() {
    build
    local exe passed=0 failed=0 out line
    exe="$(xunit_console)"
    for proj in tests/*/*.csproj; do
        [ -f "$proj" ] || continue
        local name dll
        name="$(basename "$proj" .csproj)"
        dll="$(dirname "$proj")/bin/Debug/net48/$name.dll"
        out="$(mono "$exe" "$dll" -noappdomain -noshadow -nologo 2>&1 || true)"
        echo "$out"
        line="$(echo "$out" | grep -E "^\s*$name\s+Total:" | tail -1 || true)"
        if [ -z "$line" ]; then
            echo "$name: the test run did not finish"; failed=$((failed + 1)); continue
        fi
        local t f e s
        t="$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')"
        e="$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')"
        f="$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')"
        s="$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')"
        passed=$((passed + t - f - s)); failed=$((failed + f + e))
    done
    echo "$passed passed, $failed failed"
    [ "$failed" -eq 0 ]
}

case "${1:-build}" in
    build) build ;;
    test) run_tests ;;
    start)
        case "${2:-}" in
            *) echo "usage: ./build.sh start <program>   (programs: see README.md)"; exit 2 ;;
        esac ;;
    *) echo "usage: ./build.sh [build|test|start <program>]"; exit 2 ;;
esac
