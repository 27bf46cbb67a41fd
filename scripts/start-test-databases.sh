#!/usr/bin/env bash
# Starts the test databases on 127.0.0.1 only, with their data under a temporary folder:
# Firebird 3 (Debian firebird3.0-server) and a PostgreSQL 15 cluster of its own (reached
# through unixODBC and psqlODBC). Prints the export lines of their connection strings, so
#   eval "$(bash scripts/start-test-databases.sh)"
# sets VDA_FIREBIRD and VDA_ODBC for the tests (the example's App.config names example.fdb).
set -euo pipefail

DATA=${VDA_DATA:-/tmp/vision-dataaccess-db}
FB_PORT=3050
PG_PORT=${VDA_PG_PORT:-55432}
FB_USER=VDA
FB_PASSWORD=vda

# Earlier runs: stop our PostgreSQL cluster before its folder goes.
if [ -f "$DATA/pg/data/postmaster.pid" ]; then
    runuser -u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D "$DATA/pg/data" -m fast stop >&2 || true
fi
rm -rf "$DATA"
mkdir -p "$DATA/fb" "$DATA/pg"
chmod 777 "$DATA/fb"

# --- Firebird: the Debian server, bound to 127.0.0.1 only ---
FB_CONF=/etc/firebird/3.0/firebird.conf
if ! grep -Eq '^\s*RemoteBindAddress\s*=\s*(127\.0\.0\.1|localhost)\s*$' "$FB_CONF"; then
    sed -i '/^\s*RemoteBindAddress/d' "$FB_CONF"
    echo 'RemoteBindAddress = 127.0.0.1' >> "$FB_CONF"
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/$FB_PORT) 2>/dev/null; then
    setsid /usr/sbin/firebird >"$DATA/firebird.log" 2>&1 < /dev/null &
    for i in $(seq 1 50); do
        (exec 3<>/dev/tcp/127.0.0.1/$FB_PORT) 2>/dev/null && break
        sleep 0.2
    done
fi
# The package's own SYSDBA password (random per machine) makes the test user.
ISC_PASSWORD=$(. /etc/firebird/3.0/SYSDBA.password; echo "$ISC_PASSWORD")
isql-fb -q >&2 <<SQL
create database 'localhost:$DATA/fb/admin.fdb' user 'SYSDBA' password '$ISC_PASSWORD';
create or alter user $FB_USER password '$FB_PASSWORD';
grant create database to user $FB_USER;
commit;
SQL
# The example's empty database.
isql-fb -q >&2 <<SQL
create database 'localhost:$DATA/fb/example.fdb' user '$FB_USER' password '$FB_PASSWORD';
commit;
SQL

# --- PostgreSQL: a cluster of its own ---
chown postgres "$DATA/pg"
runuser -u postgres -- /usr/lib/postgresql/15/bin/initdb -D "$DATA/pg/data" -U postgres --auth=trust >&2
runuser -u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D "$DATA/pg/data" -l "$DATA/pg/log" -w \
    -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -k $DATA/pg" start >&2
runuser -u postgres -- psql -q -h 127.0.0.1 -p "$PG_PORT" -c "create database vda" >&2

echo "export VDA_FIREBIRD='DataSource=127.0.0.1;Port=$FB_PORT;Database=$DATA/fb/test.fdb;User ID=$FB_USER;Password=$FB_PASSWORD;Charset=UTF8'"
echo "export VDA_ODBC='Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=$PG_PORT;Database=vda;Uid=postgres;Pwd=;'"
