<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ChangeEFile" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="ReplaceElecSection" runat="server"></div>
<div id="ElecTitle" runat="server"></div>
<div id="ElecPath" runat="server"></div>
<upload:InputFile id="NewFile" runat="server" />
<asp:Button id="AddReplaceFile" runat="server" OnClick="AddReplaceFile_Click" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
