<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RenameDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="TBRename" runat="server" />
<asp:HiddenField id="OldValue" runat="server" />
</form>
</body>
</html>
