<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SupplementalFieldsSelection" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Panel id="supplementalFieldSelection" runat="server" />
</form>
</body>
</html>
