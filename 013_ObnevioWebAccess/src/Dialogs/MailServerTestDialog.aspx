<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.MailServerTestDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="text" id="EmailInput" runat="server" />
</form>
</body>
</html>
