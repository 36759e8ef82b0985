<%@ Page CodeFile="DongBoDuLieu.aspx.cs" Inherits="DongBoDuLieu" %>
<form runat="server">
Máy chủ <asp:TextBox ID="txtTenMayChu" runat="server"/>
CSDL <asp:TextBox ID="txtTenCSDL" runat="server"/>
Đăng nhập <asp:TextBox ID="txtTenDangNhap" runat="server"/>
Mật khẩu <asp:TextBox ID="txtMatKhau" runat="server" TextMode="Password"/>
<asp:Button ID="btnChapNhan" runat="server" Text="Chấp nhận" OnClick="btnChapNhan_Click"/>
<asp:Button ID="btnThoat" runat="server" Text="Thoát" OnClick="btnThoat_Click"/>
<asp:Label ID="lbThongBao" runat="server"/>
</form>
