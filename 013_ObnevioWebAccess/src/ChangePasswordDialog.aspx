<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ChangePasswordDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<input type="password" id="OldPasswordBox" runat="server" />
<input type="password" id="NewPasswordBox" runat="server" />
<input type="password" id="ConfirmPasswordBox" runat="server" />
</form>
</body>
</html>
