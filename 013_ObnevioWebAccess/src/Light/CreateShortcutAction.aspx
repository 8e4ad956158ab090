<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.CreateShortcutAction" %>
<%@ Register TagPrefix="uc" TagName="EntrySelector" Src="~/Light/EntrySelector.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="CreateShortcutSection" runat="server"></div>
<div id="CreateShortcutTitle" runat="server"></div>
<uc:EntrySelector id="LocationSelector" runat="server" />
<asp:Button id="CreateShortcut" runat="server" OnClick="Create_Click" />
<div id="DisplayResults" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
