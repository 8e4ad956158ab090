<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewFolderMetadataDialog" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<wameta:MetadataCoordinator id="newFolderMetadataControl" runat="server" />
<wameta:FieldControl id="newFolderFieldsControl" runat="server" />
<wameta:TagsControl id="newFolderTagsControl" runat="server" />
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
</form>
</body>
</html>
