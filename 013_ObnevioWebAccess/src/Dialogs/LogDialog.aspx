<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.LogDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="LogData" runat="server"></div>
</form>
</body>
</html>
