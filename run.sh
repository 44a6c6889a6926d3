#!/usr/bin/env bash
# ./run.sh start: installs what is missing, starts MariaDB, builds and serves the site until stopped.
# ./run.sh test:  the same start in the background, then the tests against it, then stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
export PATH=$PATH:/usr/sbin:/sbin
ROOT=$PWD
URL=http://127.0.0.1:8080/Login.aspx
PIDS=()

# The database and its user are the User Id and Password of connection string "con" in Web.config.
setting() { sed -n "s/.*connectionString=\".*$1=\([^;\"]*\).*/\1/p" src/Web.config; }
DB_USER=$(setting "User Id")
DB_PASS=$(setting Password)

install() {
    for tool in mono fastcgi-mono-server4 nginx mariadbd mysql curl; do
        type -P "$tool" >/dev/null || {
            apt-get update -qq
            DEBIAN_FRONTEND=noninteractive apt-get install -y -qq \
                mono-complete mono-fastcgi-server4 nginx-light mariadb-server curl
            return
        }
    done
}

database() {
    service mariadb start
    until mysqladmin ping --silent; do sleep 1; done
    # utf8mb4_bin: text compares case-sensitively, as in Oracle.
    mysql -e "CREATE DATABASE IF NOT EXISTS $DB_USER COLLATE utf8mb4_bin;
        CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
        GRANT ALL ON $DB_USER.* TO '$DB_USER'@'localhost';"
    if [ "$(mysql -N -e "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema='$DB_USER'")" = 0 ]; then
        { echo "SET sql_mode=ORACLE;"; cat src/App_Data/schema.sql; } | mysql "$DB_USER"
    fi
    # A database made before the ID sequences gets them, numbering on from its rows.
    for table in DDAWATERBODIES DDAWATERBODIES_NEW DDAWATERBODIES_PARK; do
        next=$(mysql -N "$DB_USER" -e "SELECT COALESCE(MAX(ID), 0) + 1 FROM $table")
        mysql "$DB_USER" -e "CREATE SEQUENCE IF NOT EXISTS ${table}_SEQ START WITH $next"
    done
}

stop() {
    for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
    wait 2>/dev/null || true
}

start() {
    install
    database
    dotnet build src -nologo -v q
    mkdir -p run
    fastcgi-mono-server4 /applications=/:"$ROOT"/src/ /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
    PIDS+=($!)
    nginx -p "$ROOT"/ -c "$ROOT"/conf/nginx.conf -e run/nginx-error.log &
    PIDS+=($!)
    trap stop EXIT
    for _ in $(seq 180); do
        curl -sf -o /dev/null "$URL" && break
        sleep 1
    done
    curl -sf -o /dev/null "$URL"
    echo "Serving $URL"
}

case "${1:-}" in
    start)
        start
        trap 'exit 0' INT TERM
        wait
        ;;
    test)
        start
        # The users that the tests sign in as, added as README.md says.
        mysql "$DB_USER" -e "INSERT IGNORE INTO DDAUSERS (USER_ID, PASSWORD) VALUES ('tester1', 'secret1'), ('tester2', 'secret2')"
        code=0
        dotnet test tests 2>&1 | tee run/test.log || code=$?
        summary=$(grep -o 'Failed: *[0-9]*, Passed: *[0-9]*' run/test.log | tail -1 | tr -d ' ' || true)
        [ -n "$summary" ] && echo "$summary" | sed 's/Failed:\([0-9]*\),Passed:\([0-9]*\)/\2 passed, \1 failed/'
        exit $code
        ;;
    *)
        echo "usage: ./run.sh start|test" >&2
        exit 2
        ;;
esac
