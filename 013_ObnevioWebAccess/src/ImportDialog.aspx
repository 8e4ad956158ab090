<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ImportDialog" %>
<html>
<head id="TheHeader" runat="server"></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
