<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EditLinkGroups" %>
<%@ Register TagPrefix="uc" TagName="EntrySelector" Src="~/Light/EntrySelector.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="MessageDiv" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<uc:EntrySelector id="VersionSelector" runat="server" />
<textarea id="VersionComments" runat="server"></textarea>
<asp:Button id="AddButton" runat="server" OnClick="AddButton_Click" />
<div id="VersionsList" runat="server"></div>
<asp:Button id="RemoveButton" runat="server" OnClick="RemoveButton_Click" />
<div id="UnassociateSection" runat="server"></div>
<div id="UnversionMessage" runat="server"></div>
<asp:Button id="RemoveFromGroupButton" runat="server" OnClick="RemoveFromGroupButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
