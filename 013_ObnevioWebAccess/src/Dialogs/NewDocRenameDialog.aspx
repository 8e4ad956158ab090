<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewDocRenameDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="displayMsgDiv" runat="server"></div>
<asp:Label id="displayMsg" runat="server" />
<asp:TextBox id="tbNewName" runat="server" />
</form>
</body>
</html>
