<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.AuditReasonPage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:DropDownList id="ReasonDD" runat="server" />
<asp:TextBox id="CommentTB" runat="server" />
</form>
</body>
</html>
