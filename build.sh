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
    # the programs' user settings and layouts (ApplicationData) start empty for each run
    XDG_CONFIG_HOME="$(mktemp -d)"; export XDG_CONFIG_HOME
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

start_webadmin() {
    # Web Admin (015): fastcgi-mono-server4 serving 015_WebAdmin/src behind nginx (015_WebAdmin/nginx.conf).
    dotnet build 015_WebAdmin/WebAdmin.csproj -nologo -v:q -clp:NoSummary
    local root="$PWD/015_WebAdmin/src" tmp fastcgi web
    tmp="$(mktemp -d)"
    sed -e "s|@TMP@|$tmp|g" -e "s|@ROOT@|$root|g" -e "s|@PORT@|8081|g" -e "s|@FASTCGI@|9081|g" 015_WebAdmin/nginx.conf > "$tmp/nginx.conf"
    (cd "$root" && TMPDIR="$tmp" MONO_EVENTLOG_TYPE="local:$tmp/eventlog" exec fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:9081) &
    fastcgi=$!
    nginx -p "$tmp" -c "$tmp/nginx.conf" -e "$tmp/error.log" &
    web=$!
    trap "kill $web $fastcgi 2>/dev/null; wait; rm -rf '$tmp'" EXIT
    trap 'exit 0' INT TERM
    echo "Web Admin: http://127.0.0.1:8081/ (log: $tmp/eventlog; Ctrl-C ends it)"
    wait -n || true
}

start_webaccess() {
    # Web Access (013): fastcgi-mono-server4 serving 013_ObnevioWebAccess/src behind nginx (013_ObnevioWebAccess/nginx.conf).
    # The site's temp folder (emptied when it starts) and Mono's compiled pages go under the run's temp dir.
    # Email the site sends goes to an SMTP sink on localhost:2525 (Config/WebAccessConfig.xml, MailSettings),
    # which keeps each message as a file in the run's mail folder (Debian's python3-aiosmtpd).
    dotnet build 013_ObnevioWebAccess/Obnevio.WebAccess.csproj -nologo -v:q -clp:NoSummary
    local root="$PWD/013_ObnevioWebAccess/src" tmp fastcgi web smtp
    tmp="$(mktemp -d)"
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$tmp/mail" &
    smtp=$!
    sed -e "s|@TMP@|$tmp|g" -e "s|@ROOT@|$root|g" 013_ObnevioWebAccess/nginx.conf > "$tmp/nginx.conf"
    (cd "$root" && TMPDIR="$tmp" exec fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:9082) &
    fastcgi=$!
    nginx -p "$tmp" -c "$tmp/nginx.conf" -e "$tmp/error.log" &
    web=$!
    # expanded now: the function's locals are gone when the trap runs
    trap "kill $web $fastcgi $smtp 2>/dev/null; wait; rm -rf '$tmp'" EXIT
    trap 'exit 0' INT TERM
    echo "Web Access: http://127.0.0.1:8082/ (mail sent: $tmp/mail/new; Ctrl-C ends it)"
    wait -n || true
}

start_authservice() {
    # The authentication service (009, hosted by LfAuthenticationService/): Web Admin's web.config points at it.
    dotnet build LfAuthenticationService/LfAuthenticationService.csproj -nologo -v:q -clp:NoSummary
    exec mono LfAuthenticationService/bin/Debug/net48/LfAuthenticationService.exe
}

start_designer() {
    # Workflow Designer (Obnevio.Workflow.Designer): the WinForms program under Mono, on the X display in DISPLAY.
    if [ -z "${DISPLAY:-}" ]; then
        echo "DISPLAY is not set: start an X server first (here: Xvfb :97 & export DISPLAY=:97)"; exit 2
    fi
    dotnet build Obnevio.Workflow.Designer/Obnevio.Workflow.Designer.csproj -nologo -v:q -clp:NoSummary
    exec mono Obnevio.Workflow.Designer/bin/Debug/net48/Obnevio.Workflow.Designer.exe "$@"
}

case "${1:-build}" in
    build) build ;;
    test) run_tests ;;
    start)
        case "${2:-}" in
            webadmin) start_webadmin ;;
            webaccess) start_webaccess ;;
            authservice) start_authservice ;;
            designer) start_designer "${@:3}" ;;
            *) echo "usage: ./build.sh start <program>   (programs: see README.md)"; exit 2 ;;
        esac ;;
    *) echo "usage: ./build.sh [build|test|start <program>]"; exit 2 ;;
esac
