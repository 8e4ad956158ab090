<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewItemDialog" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="NewName" runat="server" />
</form>
</body>
</html>
