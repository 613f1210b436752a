#!/usr/bin/env bash
# Stand-in for the ERP's databases on the real Firebird 3.0 server: starts the server if it is
# not running, then creates afresh the data folder, the Firebird users, the databases
# System/Metadatos.fdb, System/Config.fdb and DEMO.fdb, and ProgramData.xml where the login
# reads it (CommonApplicationData is /usr/share under Mono). Run as root.
set -euo pipefail
aqui=$(cd "$(dirname "$0")" && pwd)
datos=/var/lib/firebird/3.0/data/weldarex
programdata=/usr/share/Microsip/ProgramData.xml

pgrep -x firebird >/dev/null || /etc/init.d/firebird3.0 start
for i in $(seq 30); do (exec 3<>/dev/tcp/localhost/3050) 2>/dev/null && break; sleep 1; done
. /etc/firebird/3.0/SYSDBA.password
sql() { isql-fb -q -b -user "$ISC_USER" -password "$ISC_PASSWORD" "$@"; }
crear() { { echo "create database 'localhost:$datos/$1' default character set UTF8;"; cat "$aqui/$2"; } | sql; }

rm -rf "$datos"
mkdir -p "$datos/System"
chown -R firebird:firebird "$datos"
crear System/Metadatos.fdb metadatos.sql
crear System/Config.fdb config.sql
crear DEMO.fdb empresa.sql
sql "localhost:$datos/System/Metadatos.fdb" <<'SQL'
create or alter user INVENTARIOS password 'inv2026';
create or alter user CONSULTA password 'con2026';
create or alter user SINEMPRESA password 'sin2026';
commit;
SQL
mkdir -p "$(dirname "$programdata")"
cp "$aqui/ProgramData.xml" "$programdata"
echo "Bases de datos creadas en $datos"
