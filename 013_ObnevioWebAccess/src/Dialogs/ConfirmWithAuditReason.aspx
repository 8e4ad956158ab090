<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ConfirmWithAuditReason" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="lblConfirmMsg" runat="server"></div>
<asp:DropDownList id="ReasonDD" runat="server" />
<asp:TextBox id="CommentTB" runat="server" />
</form>
</body>
</html>
