<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ImportDocumentRename" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="displayMsg" runat="server" />
<asp:TextBox id="tbNewName" runat="server" />
</form>
</body>
</html>
