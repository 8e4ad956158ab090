<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.About" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<h1><%= Server.HtmlEncode(StringTable.GetString("ABOUT")) %></h1>
<div><%= Server.HtmlEncode(StringTable.GetString("THIS_COPY_IS_REGISTERED_TO_PROMPT")) %> <%= Server.HtmlEncode(RegisteredOrganization) %></div>
<div><%= Server.HtmlEncode(StringTable.GetString("VERSION")) %> <%= Server.HtmlEncode(Version) %> (<%= Server.HtmlEncode(LFSOVersion) %>)</div>
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(StringTable.GetString("RETURN")) %></a>
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
