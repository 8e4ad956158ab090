<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Scanning.Publish" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblDownloadLabel" runat="server" />
</form>
</body>
</html>
