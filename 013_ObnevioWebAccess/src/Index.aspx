<%@ Page Language="C#" Inherits="Obnevio.WebAccess.index" %>
<%@ Register TagPrefix="uc" TagName="BpHistory" Src="~/Controls/BpHistory.ascx" %>
<html>
<head id="TheHeader" runat="server"></head>
<body>
<form id="form1" runat="server">
<wa:OpenSearchLink id="OpenSearch" runat="server" />
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<div id="OuterHTMLTag" runat="server"></div>
<wa:QuickBar id="myQuickBar" runat="server" />
<wa:FolderTreeControl id="myFolderTree" runat="server" />
<wa:PreviewPane id="myPreviewPane" runat="server" />
<wa:EntryListingControl id="myEntryBrowser" runat="server" />
<wa:FolderThumbnailControl id="myFolderThumbnailBrowser" runat="server" />
<wa:ThumbnailControl id="myThumbnailControl" runat="server" />
<wa:AnnotationListView id="myAnnotationListView" runat="server" />
<wameta:MetadataCoordinator id="metadataControl" runat="server" />
<wameta:FieldControl id="fieldsControl" runat="server" />
<wameta:TagsControl id="tagsControl" runat="server" />
<wameta:LinksControl id="linksControl" runat="server" />
<wameta:LinkedGroupsControl id="linkedGroupsControl" runat="server" />
<wa:SearchResultListingControl id="mySearchResultListingControl" runat="server" />
<wa:ContextHitListingControl id="myContextHitListingControl" runat="server" />
<wa:VersioningGrid id="VersioningGrid" runat="server" />
<wameta:DigitalSignaturesControl id="digitalSignaturesControl" runat="server" />
<wameta:JournalControl id="JournalControl" runat="server" />
<uc:BpHistory id="history" runat="server" />
<div id="LanguageDiv" runat="server"></div>
<select id="LanguageDropDown" runat="server"></select>
</form>
</body>
</html>
