<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Helper.ConnData" %>
<html>
<head runat="server"></head>
<body>
<form runat="server">
<asp:Literal id="myScriptData" runat="server" />
</form>
</body>
</html>
