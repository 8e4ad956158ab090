<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.EWSAutodiscover" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="text" id="EmailInput" runat="server" />
</form>
</body>
</html>
