<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ModifySearch" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="StartList" runat="server" />
</form>
</body>
</html>
