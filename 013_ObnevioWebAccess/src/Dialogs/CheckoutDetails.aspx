<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CheckoutDetails" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="DocName" runat="server"></div>
<div id="DocPath" runat="server"></div>
<div id="CheckoutDate" runat="server"></div>
<div id="CheckoutOwner" runat="server"></div>
<textarea id="CommentContent" runat="server"></textarea>
</form>
</body>
</html>
