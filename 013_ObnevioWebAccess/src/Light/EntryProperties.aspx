<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EntryProperties" %>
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
<div id="CreateDateSpan" runat="server"></div>
<div id="ModifyDateSpan" runat="server"></div>
<div id="CreatorSpan" runat="server"></div>
<input type="text" id="OwnerInput" runat="server" />
<div id="EntryIDRow" runat="server"></div>
<div id="EntryIDSpan" runat="server"></div>
<div id="TemplateSpan" runat="server"></div>
<div id="NumSuppFieldsSpan" runat="server"></div>
<div id="NumTagsSpan" runat="server"></div>
<div id="DocumentSection" runat="server"></div>
<div id="NumPagesSpan" runat="server"></div>
<div id="IndexedSpan" runat="server"></div>
<div id="VolumeSpan" runat="server"></div>
<div id="ElectronicSection" runat="server"></div>
<div id="FileSizeRow" runat="server"></div>
<div id="FileSizeSpan" runat="server"></div>
<div id="ExtensionSpan" runat="server"></div>
<div id="FileTypeSpan" runat="server"></div>
<div id="FilePathRow" runat="server"></div>
<div id="FilePathSpan" runat="server"></div>
<div id="CheckedOutRow" runat="server"></div>
<div id="FolderSection" runat="server"></div>
<div id="ChildFoldersSpan" runat="server"></div>
<div id="ChildDocsSpan" runat="server"></div>
<div id="ImageCountSpan" runat="server"></div>
<div id="TextCountSpan" runat="server"></div>
<div id="ElecCountSpan" runat="server"></div>
<select id="DefaultVolumeSelect" runat="server"></select>
<div id="FilterExpressionSection" runat="server"></div>
<input type="text" id="FilterExpressionInput" runat="server" />
<asp:CheckBox id="InheritFilterCheck" runat="server" />
<asp:Button id="SaveButton" runat="server" OnClick="SaveButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
