<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewFolderDialog" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="text" id="txtNewFolderName" runat="server" />
</form>
</body>
</html>
