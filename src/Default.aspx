<%@ Page %>
<a href="DongBoDuLieu.aspx">Đồng bộ dữ liệu</a>
