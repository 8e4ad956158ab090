<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RBPurgeAll" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblDeleteMessage" runat="server" />
</form>
</body>
</html>
