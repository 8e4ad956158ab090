<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ValidateDocuSignEmail" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="password" id="DocuSignPassword" runat="server" />
<div id="ErrorMessage" runat="server"></div>
</form>
</body>
</html>
