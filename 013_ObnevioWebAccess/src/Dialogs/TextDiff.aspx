<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TextDiff" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="AVersionText" runat="server"></div>
<div id="BVersionText" runat="server"></div>
</form>
</body>
</html>
