<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.NewDocumentFolderAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="CreateNewFolderDocumentSection" runat="server"></div>
<input type="text" id="NewName" runat="server" />
<asp:DropDownList id="SelectType" runat="server" />
<asp:Button id="ChangeName" runat="server" OnClick="Create_Click" />
<a id="ReturnLink" runat="server"></a>
</form>
</body>
</html>
