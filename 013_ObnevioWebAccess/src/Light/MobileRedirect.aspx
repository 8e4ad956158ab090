<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.MobileRedirect" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
</form>
</body>
</html>
