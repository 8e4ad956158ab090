<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewDocumentDialog" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<select id="VolumeSelect" runat="server"></select>
<div id="VersClassSection" runat="server"></div>
<asp:DropDownList id="VersClassSelect" runat="server" />
<wameta:MetadataCoordinator id="newDocumentMetadataControl" runat="server" />
<wameta:FieldControl id="newDocumentFieldsControl" runat="server" />
<wameta:TagsControl id="newDocumentTagsControl" runat="server" />
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
<asp:Literal id="initialMetadata" runat="server" />
</form>
</body>
</html>
