CREATE TABLE tblLoaiCauHoi (ID int IDENTITY PRIMARY KEY, Ma ntext, Ten ntext, NoiDung ntext, GhiChu ntext);
CREATE TABLE tblCauHoi (ID int IDENTITY PRIMARY KEY, IdCachHoi int, IdCauHoiCha int, IdLoaiCauHoi int, MultiAnswer bit, NoiDungCauHoi ntext, Ten ntext, TrangThai int, DaoPhuongAn bit, Diem float, DoKho float, GhiChu ntext);
CREATE TABLE tblTraLoi (ID int IDENTITY PRIMARY KEY, IdCauHoi int, NoiDungTraLoi ntext, Diem float, GhiChu ntext);
