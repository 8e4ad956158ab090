<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersioningHistory" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblDeleteMessage" runat="server" />
<wa:VersioningGrid id="VersioningGrid" runat="server" />
</form>
</body>
</html>
