#!/bin/bash
# Starts the gateway on http://127.0.0.1:8080/: MariaDB with its own data folder under .run/ (schema and
# seed rows from db/), the build, the banks' stand-in (stubs/Banks), fastcgi-mono-server4 and nginx.
set -e
cd "$(dirname "$0")"
RUN="$PWD/.run"
mkdir -p "$RUN"
for PIDFILE in "$RUN"/*.pid; do [ -f "$PIDFILE" ] && kill "$(cat "$PIDFILE")" 2>/dev/null || true; done
sleep 1

[ -d "$RUN/db" ] || mariadb-install-db --user=root --datadir="$RUN/db" > "$RUN/db-install.log" 2>&1
mariadbd --user=root --datadir="$RUN/db" --socket="$RUN/db.sock" --pid-file="$RUN/db.pid" --port=3307 \
    --bind-address=127.0.0.1 --sql-mode=STRICT_TRANS_TABLES,NO_BACKSLASH_ESCAPES > "$RUN/db.log" 2>&1 &
timeout 60 bash -c "until mariadb -S '$RUN/db.sock' -u root -e 'SELECT 1' > /dev/null 2>&1; do sleep 1; done"
cat db/schema.sql db/seed.sql | mariadb -S "$RUN/db.sock" -u root

dotnet build src/FT.PG.csproj -v q -nologo
dotnet build stubs/Banks/Banks.csproj -v q -nologo
mono stubs/Banks/bin/Debug/net48/Banks.exe > "$RUN/banks.log" 2>&1 &
echo $! > "$RUN/banks.pid"
fastcgi-mono-server4 /applications=/:"$PWD/site" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -p "$PWD" -c nginx.conf
timeout 120 bash -c "until curl -s -o /dev/null -f http://127.0.0.1:8080/CookieExample.aspx; do sleep 1; done"
echo "gateway started on http://127.0.0.1:8080/"
