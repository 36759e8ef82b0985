trap 'kill 0' EXIT
python3 stubs/sqlserver.py $1 &
fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 /applications=/:$PWD/src &
nginx -c $PWD/nginx.conf -g 'daemon off;'
