#!/usr/bin/env bash
# Serves 011's workflow web service on http://127.0.0.1:8011/PublishedWorkflow_WebService.asmx:
# ASP.NET under Mono (fastcgi-mono-server4) behind nginx, both on 127.0.0.1, until stopped.
set -u
cd "$(dirname "$0")"
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9011 &
fastcgi=$!
trap 'kill $fastcgi' EXIT
nginx -p "$PWD/" -c nginx.conf -g "daemon off; pid ${TMPDIR:-/tmp}/published-workflows-nginx.pid;"
