<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ConfigurationHelperDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager id="ScriptManager" runat="server" />
<table id="UserInfoTable" runat="server"></table>
<input type="text" id="Name" runat="server" />
<input type="password" id="Password" runat="server" />
<div id="ErrorMessage" runat="server"></div>
</form>
</body>
</html>
