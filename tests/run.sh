data=$(mktemp -d)
set -m
bash start.sh $data &> $data/log &
trap "kill -- -$!" EXIT
url=127.0.0.1:8080/DongBoDuLieu.aspx
passed=0 failed=0
check() {
    if eval "$1"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi
}
post() {
    curl -si $url $(curl -s $url | sed -n 's/.*id="\(__[A-Z]*\)" value="\([^"]*\)".*/--data-urlencode \1=\2/p') -d $1=1 -d txtTenCSDL=Nguon -d txtTenMayChu=$2
}
sync() {
    post btnChapNhan 127.0.0.1 | grep -q "bộ: $1<" && [ "$(sqlite3 $data/NganHangCauHoi.db "$2")" = "$3" ]
}
curl -s --retry 30 --retry-delay 1 --retry-connrefused $url > /dev/null
check 'curl -s $url | grep -q "password. name=.txtMatKhau"'
check 'sync 0'
sqlite3 $data/Nguon.db "INSERT INTO tblLoaiCauHoi VALUES (1,'TN','',NULL,NULL); INSERT INTO tblCauHoi VALUES (1,2,NULL,1,1,'Hà Nội?','C1',1,0,2.5,1,NULL); INSERT INTO tblTraLoi VALUES (1,1,'Có',2.5,'g')"
check 'sync 1 "SELECT * FROM tblLoaiCauHoi, tblCauHoi, tblTraLoi" "1|TN||||1|2|0|1|1|Hà Nội?|C1|1|0|2.5|1.0||1|1|Có|2.5|g"'
sqlite3 $data/Nguon.db "UPDATE tblCauHoi SET Ten = 'C2'"
check 'sync 1 "SELECT Ten, count(*) FROM tblCauHoi, tblTraLoi" "C2|1"'
check 'post btnChapNhan 127.0.0.1,1 | grep -q "Không kết nối"'
check 'post btnThoat | grep -q "^Location: /Default.aspx" && curl -s ${url%/*}/Default.aspx | grep -q href'
echo "$passed passed, $failed failed"
[ $failed = 0 ]
