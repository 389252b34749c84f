#!/bin/bash
# Builds the DAL into the site's bin/, starts MariaDB and loads schema.sql, then serves the site
# on http://127.0.0.1:8080 (fastcgi-mono-server4 behind nginx) in the background.
# The FastCGI server's log, with the pages' Console output, is run/fastcgi.log.
set -e
cd "$(dirname "$0")"
site=DALNETIA
dotnet build DAL/DAL.csproj -o $site/bin
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql < schema.sql
mkdir -p run
[ -f run/nginx.pid ] && nginx -p "$PWD/" -c nginx.conf -s stop && sleep 1
[ -f run/fastcgi.pid ] && kill "$(cat run/fastcgi.pid)" 2>/dev/null && sleep 1
nohup fastcgi-mono-server4 /applications=/:"$PWD/$site" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid
nginx -p "$PWD/" -c nginx.conf
for i in $(seq 60); do curl -sf http://127.0.0.1:8080/PutInfo.aspx >/dev/null && break; sleep 1; done
echo "serving http://127.0.0.1:8080/"
