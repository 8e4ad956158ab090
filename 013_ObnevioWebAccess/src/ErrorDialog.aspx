<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ErrorDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrMsg" runat="server"></div>
</form>
</body>
</html>
