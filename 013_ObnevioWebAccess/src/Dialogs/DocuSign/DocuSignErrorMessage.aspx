<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.DocuSign.DocuSignErrorMessage" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="DocuSignErrorMessageLabel" runat="server" />
</form>
</body>
</html>
