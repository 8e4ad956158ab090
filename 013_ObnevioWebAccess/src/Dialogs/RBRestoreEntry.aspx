<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RBRestoreEntry" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="useOldPath" runat="server" />
<asp:RadioButton id="useNewPath" runat="server" />
<asp:Panel id="selectPanel" runat="server" />
<asp:TextBox id="newPath" runat="server" />
<asp:Button id="browserbutton" runat="server" />
</form>
</body>
</html>
