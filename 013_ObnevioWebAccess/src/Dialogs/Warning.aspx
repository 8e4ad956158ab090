<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Warning" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="DESCRIPTION" runat="server"></div>
</form>
</body>
</html>
