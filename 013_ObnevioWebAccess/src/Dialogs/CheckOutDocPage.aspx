<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CheckOutDocPage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="IconAndName" runat="server"></div>
<asp:TextBox id="CommentsTB" runat="server" />
<asp:CheckBox id="OpenFileCheckbx" runat="server" />
<div id="CheckoutInstructions" runat="server"></div>
</form>
</body>
</html>
