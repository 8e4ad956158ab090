<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.TestAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<a id="ReturnLink" runat="server"></a>
</form>
</body>
</html>
