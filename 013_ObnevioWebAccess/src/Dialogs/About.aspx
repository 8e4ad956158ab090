<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.About" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Literal id="MobileVersion" runat="server" />
<asp:Literal id="Serial" runat="server" />
</form>
</body>
</html>
