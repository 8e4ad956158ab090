<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EditDocumentRelationships" %>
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
<uc:EntrySelector id="LinkEntrySelector" runat="server" />
<div id="LinkTypeLabel" runat="server"></div>
<select id="LinkTypeList" runat="server"></select>
<asp:Button id="AddButton" runat="server" OnClick="AddButton_Click" />
<div id="LinksList" runat="server"></div>
<asp:Button id="RemoveButton" runat="server" OnClick="RemoveButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
