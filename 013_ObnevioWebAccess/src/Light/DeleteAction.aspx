<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.DeleteAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="DeleteSection" runat="server"></div>
<div id="DeleteTitle" runat="server"></div>
<div id="SectionHasRights" runat="server"></div>
<div id="ListedItemsToDelete" runat="server"></div>
<div id="SectionNoRights" runat="server"></div>
<div id="ListedItemsNotDelete" runat="server"></div>
<div id="SectionLocked" runat="server"></div>
<div id="ListedItemsLocked" runat="server"></div>
<asp:Button id="DeleteItems" runat="server" OnClick="Delete_Click" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
