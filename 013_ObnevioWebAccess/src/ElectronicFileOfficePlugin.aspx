<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ElectronicFileOfficePlugin" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
</form>
</body>
</html>
