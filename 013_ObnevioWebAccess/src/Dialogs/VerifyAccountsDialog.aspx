<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VerifyAccountsDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="text" id="UserName" runat="server" />
<input type="password" id="Pwd" runat="server" />
</form>
</body>
</html>
