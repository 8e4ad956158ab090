<%@ Page Language="C#" Inherits="Obnevio.WebAccess.LicenseError" EnableSessionState="false" %>
<html>
<head runat="server"></head>
<body>
<form id="form2" runat="server">
<asp:Literal id="LicErrMessage" runat="server" />
</form>
</body>
</html>
