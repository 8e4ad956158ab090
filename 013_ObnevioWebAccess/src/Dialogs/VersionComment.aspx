<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionComment" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="VersionCommentTB" runat="server" />
</form>
</body>
</html>
