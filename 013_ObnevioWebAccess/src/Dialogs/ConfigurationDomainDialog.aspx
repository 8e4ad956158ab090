<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ConfigurationDomainDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="SelectDomainLabel" runat="server"></div>
<table id="UserInfoTable" runat="server"></table>
<input type="text" id="DomainInput" runat="server" />
</form>
</body>
</html>
