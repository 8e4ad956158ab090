<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Error" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Image id="Logo" runat="server" />
<div id="ErrMsg" runat="server"></div>
</form>
</body>
</html>
