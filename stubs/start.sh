#!/bin/bash
# Starts the program against the stand-in server (stubs/StandIn), which stands in for every web
# host the program talks to (Yahoo! login, OAuth, Auctions pages and Web API, and the maker's
# server). Builds both, makes the stand-in's TLS certificate if missing and has Mono trust it
# (cert-sync --user, for this HOME), starts the stand-in on a free loopback port with a fresh copy
# of stubs/StandIn/data, runs Resale.exe from its own folder with the arguments given (under Xvfb
# when there is no DISPLAY) with FONTCONFIG_FILE=stubs/fonts.conf (Japanese fonts for the Windows
# font names the forms use), and stops the stand-in when the program ends.
# Env: STANDIN_CERTDIR (certificate folder, default <tmp>/standin-cert), STANDIN_LOG=1 (log requests).
set -e
cd "$(dirname "$0")/.."
ROOT=$PWD
dotnet build src/Resale.csproj -nologo -v q >/dev/null || { dotnet build src/Resale.csproj -nologo -v q; exit 1; }
dotnet build stubs/StandIn/StandIn.csproj -nologo -v q >/dev/null || { dotnet build stubs/StandIn/StandIn.csproj -nologo -v q; exit 1; }
STANDIN="$ROOT/stubs/StandIn/bin/Debug/net48/StandIn.exe"

PEM=$(mono "$STANDIN" --make-cert)
cert-sync --user "$PEM" >/dev/null

WORK=$(mktemp -d)
cp -r stubs/StandIn/data "$WORK/data"
mkfifo "$WORK/in"
mono "$STANDIN" "$WORK/data" 0 <"$WORK/in" >"$WORK/port" &
SPID=$!
exec 3>"$WORK/in"       # the stand-in runs until this closes
cleanup() {
	exec 3>&-
	sleep 0.5
	kill "$SPID" 2>/dev/null || true
	wait "$SPID" 2>/dev/null || true
	rm -rf "$WORK"
}
trap cleanup EXIT
for i in $(seq 100); do [ -s "$WORK/port" ] && break; sleep 0.1; done
PORT=$(head -1 "$WORK/port")
[ -n "$PORT" ] || { echo "stand-in did not start" >&2; exit 1; }

# Mono's WebRequest takes its proxy from http_proxy for http and https (CONNECT) alike; with
# MONO_BROWSER_ENGINE=webkit Mono's WebBrowser loads the engine stand-in mono-webkit.dll beside Resale.exe.
PROXY="http://127.0.0.1:$PORT"
RUN=(env -u no_proxy -u NO_PROXY MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit FONTCONFIG_FILE="$ROOT/stubs/fonts.conf"
	http_proxy="$PROXY" HTTP_PROXY="$PROXY" https_proxy="$PROXY" HTTPS_PROXY="$PROXY"
	mono "$ROOT/src/bin/Debug/net48/Resale.exe" "$@")
cd "$ROOT/src/bin/Debug/net48"   # run from the program's folder, as a Windows shortcut does (columns.txt)
set +e
if [ -z "$DISPLAY" ]; then xvfb-run -a "${RUN[@]}"; else "${RUN[@]}"; fi
RC=$?
exit $RC
