<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.RemoveEFile" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="DeleteElectSection" runat="server"></div>
<div id="ConfirmDelete" runat="server"></div>
<div id="ConfirmMessage" runat="server"></div>
<asp:Button id="Deleteitem" runat="server" OnClick="Delete_Click" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
