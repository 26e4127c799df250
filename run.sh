#!/usr/bin/env bash
# Builds and starts PCSpeedUpFree: the service and web services stand-ins in the background, then the launcher with the
# app in the foreground (commands on stdin: show, click NAME [X Y], select NAME INDEX, quit). Machine root:
# $PCSU_MACHINE_ROOT, else ~/.pcsu-machine; the stand-ins log to files there.
set -e
cd "$(dirname "$0")"
for p in stubs/PCSUService/PCSUService.csproj stubs/WebServices/WebServices.csproj stubs/sllauncher/sllauncher.csproj; do
    out="$(dotnet build "$p" -nologo -v q 2>&1)" || { echo "$out" >&2; exit 1; }
done

root="$(realpath -m "${PCSU_MACHINE_ROOT:-$HOME/.pcsu-machine}")"
app="$PWD/stubs/sllauncher/bin/Debug/net10.0"
# As the installer did: App.config with this installation's UniqueID in the install folder, which the install key names.
key="$root/registry/HKEY_LOCAL_MACHINE/SOFTWARE/Rallarix Limited/PC Speed Up"
if [ ! -f "$key/ApplicationPath.value" ]; then
    install="$root/Program Files/PC Speed Up"
    mkdir -p "$key" "$install"
    sed "s/\"UniqueID\" value=\"\"/\"UniqueID\" value=\"$(cat /proc/sys/kernel/random/uuid)\"/" src/PCSpeedUpFree/App.config > "$install/App.config"
    printf 'String\n%s\n' "$install" > "$key/ApplicationPath.value"
fi

dotnet stubs/PCSUService/bin/Debug/net10.0/PCSUService.dll > "$root/PCSUService.log" 2>&1 &
service=$!
dotnet stubs/WebServices/bin/Debug/net10.0/WebServices.dll > "$root/WebServices.log" 2>&1 &
web=$!
trap 'kill $service $web 2>/dev/null' EXIT
for port in 4522 4580; do
    for i in $(seq 150); do
        (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
        sleep 0.2
    done
done

# The app's MyDocuments (System.Environment, read through the XDG user dirs) is the machine's Documents folder.
docs="$root/Users/$(id -un)/Documents"
mkdir -p "$docs" "$root/xdg"
printf 'XDG_DOCUMENTS_DIR="%s"\n' "$docs" > "$root/xdg/user-dirs.dirs"
set +e
XDG_CONFIG_HOME="$root/xdg" dotnet "$app/sllauncher.dll"
