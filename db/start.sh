#!/usr/bin/env bash
# Starts the database's stand-in on this machine: MariaDB from Debian in Oracle mode, in place of
# the Oracle server of the full application. Installs mariadb-server when it is missing, starts it
# once, then makes the database qx afresh from db/schema.sql. Running it again is harmless.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
data=${QX_DB_DIR:-/tmp/qx-mariadb}
port=${QX_DB_PORT:-3307}
sock=$data/mariadb.sock
export PATH=$PATH:/usr/sbin

if ! command -v mariadbd >/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -q
  apt-get install -y -q mariadb-server
fi

if ! mariadb-admin --socket="$sock" ping >/dev/null 2>&1; then
  if [ ! -d "$data/db/mysql" ]; then
    mkdir -p "$data/db"
    mariadb-install-db --user=root --datadir="$data/db" >"$data/install.log" 2>&1
  fi
  nohup mariadbd --user=root --datadir="$data/db" --socket="$sock" --pid-file="$data/mariadb.pid" \
    --port="$port" --bind-address=127.0.0.1 --skip-log-bin \
    --sql-mode=ORACLE,EMPTY_STRING_IS_NULL --lower-case-table-names=1 --character-set-server=utf8mb4 \
    >"$data/mariadb.log" 2>&1 &
  for _ in $(seq 60); do
    mariadb-admin --socket="$sock" ping >/dev/null 2>&1 && break
    sleep 1
  done
  mariadb-admin --socket="$sock" ping >/dev/null || { cat "$data/mariadb.log"; exit 1; }
fi

mariadb --socket="$sock" <<SQL
drop database if exists qx;
create database qx;
create user if not exists 'qx'@'127.0.0.1' identified by 'qx';
grant all on qx.* to 'qx'@'127.0.0.1';
SQL
mariadb --socket="$sock" qx <"$here/schema.sql"
echo "MariaDB serves database qx on 127.0.0.1:$port"
