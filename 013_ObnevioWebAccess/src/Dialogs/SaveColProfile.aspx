<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SaveColumnProfileDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="radioBttnSaveNew" runat="server" />
<asp:TextBox id="tbNewProfile" runat="server" />
<asp:RadioButton id="radioBttnReplaceExisting" runat="server" />
<asp:ListBox id="lbCurrentProfiles" runat="server" />
<asp:Button id="DeleteProfile" runat="server" />
<asp:Literal id="errorLiteral" runat="server" />
</form>
</body>
</html>
