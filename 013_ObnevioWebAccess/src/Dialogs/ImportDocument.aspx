<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ImportDocument" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Literal id="OriginalName" runat="server" />
<asp:TextBox id="InputNameTextBox" runat="server" />
<asp:TextBox id="TextBoxFolder" runat="server" />
<asp:Button id="Browse" runat="server" />
<asp:DropDownList id="DropDownVolume" runat="server" />
<asp:CheckBox id="generateText" runat="server" />
<asp:CheckBox id="GeneratePages" runat="server" />
<div id="VersSection" runat="server"></div>
<asp:DropDownList id="VersClassLevelSelect" runat="server" />
<wameta:MetadataCoordinator id="newDocumentMetadataControl" runat="server" />
<wameta:FieldControl id="newDocumentFieldsControl" runat="server" />
<asp:Literal id="emailMetadata" runat="server" />
<wameta:TagsControl id="newDocumentTagsControl" runat="server" />
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<asp:CheckBox id="signDocument" runat="server" />
<wa:OutlookImportAttachments id="AttachmentsList" runat="server" />
<wa:OutlookImportDistributionList id="DistributionList" runat="server" />
<asp:Label id="LabelStatus" runat="server" />
<asp:Label id="LabelStatusMsg" runat="server" />
<uc:ProgressBar id="pb1" runat="server" />
<asp:CheckBox id="EachDocCheckBox" runat="server" />
</form>
</body>
</html>
