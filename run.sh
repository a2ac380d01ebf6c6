#!/usr/bin/env bash
# Starts a program with the stand-ins it needs (see README.md).
#   ./run.sh db2text [/admin]         DBtoTextFile, with the SQL Server stand-in serving the sample database "sales"
#   ./run.sh runtime                  the RUNTIME login shell example, with the SQL Server stand-in serving "app"
#   ./run.sh printer [printer [paper]] the PrinterFunction example, with the print-spooler stand-in
# Settings: SQL_PORT (14330), SQL_LOGIN (sa), SQL_PASSWORD (Stand-in#1), SQL_DATA (~/.cache/enterprise-sqldata).
set -euo pipefail
cd "$(dirname "$0")"
PORT=${SQL_PORT:-14330}; LOGIN=${SQL_LOGIN:-sa}; PASSWORD=${SQL_PASSWORD:-Stand-in#1}
DATA=${SQL_DATA:-$HOME/.cache/enterprise-sqldata}
dotnet build -v q -nologo Enterprise.sln >/dev/null
SQL="dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll"
MONO="mono"; [ -n "${DISPLAY:-}" ] || MONO="xvfb-run -a mono"

start_sql() {
	mkdir -p "$DATA"
	[ -f "$DATA/sales.db" ] || $SQL --script "$DATA" sales 002_DBtoTextFile/sample/sales.sql
	[ -f "$DATA/app.db" ] || $SQL --script "$DATA" app 003_RUNTIME/src/SECURITY/Users.sql
	# ODBC: a DSN "salesdsn" (FreeTDS) reaching the same stand-in
	driver=$(ls /usr/lib/*/odbc/libtdsodbc.so 2>/dev/null | head -n 1)
	printf '[FreeTDS]\nDriver = %s\n' "$driver" > "$DATA/odbcinst.ini"
	printf '[salesdsn]\nDriver = FreeTDS\nServer = 127.0.0.1\nPort = %s\nTDS_Version = 7.4\nDatabase = sales\n' "$PORT" > "$DATA/odbc.ini"
	export ODBCSYSINI="$DATA" ODBCINI="$DATA/odbc.ini"
	$SQL "$PORT" "$LOGIN" "$PASSWORD" "$DATA" & SQLPID=$!
	trap 'kill $SQLPID 2>/dev/null' EXIT
	sleep 2
	echo "SQL Server: 127.0.0.1,$PORT  user: $LOGIN  password: $PASSWORD  (ODBC DSN: salesdsn;UID=$LOGIN;PWD=$PASSWORD)"
}

what=${1:-db2text}; shift || true
case "$what" in
	db2text) start_sql; $MONO 002_DBtoTextFile/src/DBtoTextFile/bin/Debug/net48/DBtoTextFile.exe "$@" ;;
	runtime) start_sql; $MONO 003_RUNTIME/example/bin/Debug/net48/RuntimeExample.exe "127.0.0.1,$PORT" app "$LOGIN" "$PASSWORD" ;;
	printer) WINSPOOL_PRINTERS=${WINSPOOL_PRINTERS:-001_PrinterFunction1081/PrinterFunctionExample/printers.ini} \
		mono 001_PrinterFunction1081/PrinterFunctionExample/bin/Debug/net48/PrinterFunctionExample.exe "${@:-Office Laser}" ;;
	*) echo "usage: ./run.sh db2text [/admin] | runtime | printer [printer [paper]]" >&2; exit 2 ;;
esac
