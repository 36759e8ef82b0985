data=$(mktemp -d)
set -em
bash start.sh $data &> $data/log &
trap "kill -- -$!" EXIT
url=127.0.0.1:8080/DongBoDuLieu.aspx
post() {
    curl -si $url $(curl -s $url | sed -n 's/.*id="\(__[A-Z]*\)" value="\([^"]*\)".*/--data-urlencode \1=\2/p') -d $1=1 -d txtTenCSDL=Nguon -d txtTenMayChu=$2
}
sync() {
    post btnChapNhan 127.0.0.1 | grep -q "bộ: $1<" && [ "$(sqlite3 $data/NganHangCauHoi.db "$2")" = "$3" ]
}
curl -s --retry 30 --retry-delay 1 --retry-connrefused $url > /dev/null
sync 0
sqlite3 $data/Nguon.db "INSERT INTO tblLoaiCauHoi VALUES (2,'TN','',NULL,NULL); INSERT INTO tblCauHoi VALUES (3,2,NULL,2,1,'Hà Nội?','C1',1,0,2.5,1,NULL); INSERT INTO tblTraLoi VALUES (5,3,'Có',2.5,'g')"
sync 1 "SELECT * FROM tblLoaiCauHoi, tblCauHoi, tblTraLoi" "2|TN||||3|2|0|2|1|Hà Nội?|C1|1|0|2.5|1.0||5|3|Có|2.5|g"
sqlite3 $data/Nguon.db "UPDATE tblCauHoi SET Ten='C2'; INSERT INTO tblCauHoi (ID,IdCauHoiCha,IdLoaiCauHoi) VALUES (4,3,2)"
sync 2 "SELECT group_concat(Ten||IdCauHoiCha), count(*) FROM tblCauHoi, tblTraLoi" "C20,3|2"
post btnChapNhan 127.0.0.1,1 | grep -q "Không kết nối"
post btnThoat | grep -q "^Location: /Default.aspx"
curl -s ${url%/*}/Default.aspx | grep -q href
echo passed
