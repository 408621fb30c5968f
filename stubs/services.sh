# Builds the stand-ins in stubs/ and starts the stand-in server (configuration and file-transfer
# services on https://localhost:44321, files over http://localhost:44322) in the background.
# Sourced by tests/run and stubs/run-installer.sh, from the project's root; stop_services ends it.
STATE=${CYGNUS_STUBS_STATE:-/tmp/cygnus-stubs}
mkdir -p "$STATE/files/CYGNUS2" "$STATE/cert"

dotnet build stubs/InstallPackage -c Release -o "$STATE/build/InstallPackage" -nologo -v q
dotnet build stubs/NetInstaller -c Release -o "$STATE/build/NetInstaller" -nologo -v q
dotnet build stubs/Server -c Release -o "$STATE/build/Server" -nologo -v q
cp "$STATE/build/InstallPackage/CygnusSetup.exe" "$STATE/files/CYGNUS2/CygnusSetup.exe"
cp "$STATE/build/NetInstaller/NET48installer.exe" "$STATE/files/NET48installer.exe"

dotnet "$STATE/build/Server/Server.dll" --files "$STATE/files" --data stubs/Server/configuration.xml \
    --certdir "$STATE/cert" > "$STATE/server.log" 2>&1 &
SERVER_PID=$!

stop_services() {
    kill "$SERVER_PID" 2>/dev/null || true
}

for _ in $(seq 60); do
    grep -q -i listening "$STATE/server.log" && break
    kill -0 "$SERVER_PID" 2>/dev/null || { cat "$STATE/server.log"; exit 1; }
    sleep 1
done
# Mono's first cert-sync of a new certificate leaves its store without it; the second one keeps it.
cert-sync --quiet --user "$STATE/cert/cert.pem"
cert-sync --quiet --user "$STATE/cert/cert.pem"
