#!/usr/bin/env bash
# Starts what the service needs on this machine, idempotently: PostgreSQL (a private cluster with
# the schema of 003_QuarebexDA/sql loaded), the SQL Server stand-in, Azurite, the HTTP stand-in, the DNI worker stand-in,
# the Windows time-zone names the code asks for, and the local folders of App.config.
set -euo pipefail
cd "$(dirname "$0")/.."
DATA=/tmp/quarebex/data
PGPORT=5433
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
mkdir -p "$DATA" /tmp/quarebex/log /tmp/quarebex/compras /tmp/quarebex/generado /tmp/quarebex/dni/agregar /tmp/quarebex/dni/procesados /tmp/quarebex/bus

wait_port() {
    for _ in $(seq 1 120); do
        if (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; then return 0; fi
        sleep 0.5
    done
    echo "nothing answers on port $1" >&2
    return 1
}

# Time zones: Mono on Linux finds a zone by its file name.
ln -sfn America/Lima "/usr/share/zoneinfo/SA Pacific Standard Time"
ln -sfn America/La_Paz "/usr/share/zoneinfo/SA Western Standard Time"

# PostgreSQL
PGDATA=$DATA/pg
if [ ! -f "$PGDATA/PG_VERSION" ]; then
    mkdir -p "$PGDATA"
    chown postgres "$PGDATA"
    su postgres -c "$PGBIN/initdb -D '$PGDATA' -U postgres --auth=trust -E UTF8 --locale=C.UTF-8" >/dev/null
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/$PGPORT) 2>/dev/null; then
    su postgres -c "$PGBIN/pg_ctl -D '$PGDATA' -l '$PGDATA/server.log' -o \"-p $PGPORT -k /tmp -c listen_addresses=127.0.0.1\" -w start" >/dev/null
fi
PSQL="env PGOPTIONS=-cclient_min_messages=warning psql -h 127.0.0.1 -p $PGPORT -U postgres -v ON_ERROR_STOP=1 -q"
for db in quarebex quarebex2; do
    $PSQL -d postgres -tAc "select 1 from pg_database where datname='$db'" | grep -q 1 || $PSQL -d postgres -c "create database $db"
    $PSQL -d $db -c "create schema if not exists dbo"
done
for f in 003_QuarebexDA/sql/*.sql; do
    [ -e "$f" ] || continue
    case "$f" in *dbBase2*) db=quarebex2 ;; *) db=quarebex ;; esac
    $PSQL -d $db -f "$f" >/dev/null
done

# SQL Server stand-in
if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
    dotnet build stubs/SqlServer -c Release -v q -nologo >/dev/null
    nohup dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll >"$DATA/sqlserver.log" 2>&1 &
fi

# Azurite
if ! (exec 3<>/dev/tcp/127.0.0.1/10000) 2>/dev/null; then
    [ -x node_modules/.bin/azurite ] || npm ci --silent
    nohup node_modules/.bin/azurite --silent --disableTelemetry --skipApiVersionCheck --loose --location "$DATA/azurite" \
        --blobHost 127.0.0.1 --queueHost 127.0.0.1 --tableHost 127.0.0.1 >"$DATA/azurite.log" 2>&1 &
fi

# HTTP stand-in (mail API, mail statistics, exchange-rate pages)
if ! (exec 3<>/dev/tcp/127.0.0.1/8091) 2>/dev/null; then
    dotnet build stubs/Http -c Release -v q -nologo >/dev/null
    nohup dotnet stubs/Http/bin/Release/net10.0/Http.dll >"$DATA/http.log" 2>&1 &
fi

wait_port 1433
wait_port 10000
wait_port 10001
wait_port 10002
wait_port 8091

# DNI look-up worker stand-in (reads the storage queue "dni", so after Azurite)
if ! { [ -f "$DATA/dni.pid" ] && kill -0 "$(cat "$DATA/dni.pid")" 2>/dev/null; }; then
    dotnet build stubs/Dni -c Release -v q -nologo >/dev/null
    nohup dotnet stubs/Dni/bin/Release/net10.0/Dni.dll /tmp/quarebex/dni/registro.txt >"$DATA/dni.log" 2>&1 &
    echo $! >"$DATA/dni.pid"
fi
