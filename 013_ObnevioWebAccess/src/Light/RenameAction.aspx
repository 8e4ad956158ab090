<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.RenameAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="RenameSection" runat="server"></div>
<div id="RenameTitle" runat="server"></div>
<input type="text" id="NewName" runat="server" />
<asp:Button id="ChangeName" runat="server" OnClick="Rename_Click" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
