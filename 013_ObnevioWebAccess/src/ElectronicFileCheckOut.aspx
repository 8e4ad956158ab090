<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ElectricalFileCheckOut" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<div id="IconAndName" runat="server"></div>
<asp:TextBox id="CommentsTB" runat="server" />
<div id="CheckoutInstructions" runat="server"></div>
<asp:Button id="CheckOutButton" runat="server" />
<asp:Button id="CancelButton" runat="server" />
</form>
</body>
</html>
