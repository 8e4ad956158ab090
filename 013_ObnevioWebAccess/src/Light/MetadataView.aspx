<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.MetadataView" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<div id="FieldsHeader" runat="server"></div>
<div id="EditFieldsMessage" runat="server"></div>
<a id="EditFields" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("EDIT_FIELDS")) %></a>
<div id="FieldsContainer" runat="server"></div>
<div id="TagsHeader" runat="server"></div>
<div id="EditTagsMessage" runat="server"></div>
<a id="EditTags" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("EDIT_TAGS")) %></a>
<div id="TagsContainer" runat="server"></div>
<div id="DocumentRelationshipsHeader" runat="server"></div>
<a id="EditDocumentRelationships" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("EDIT_DOCUMENT_RELATIONSHIPS")) %></a>
<div id="DocumentRelationshipsContainer" runat="server"></div>
<div id="LinkGroupsHeader" runat="server"></div>
<a id="EditLinkGroups" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("EDIT_LINK_GROUPS")) %></a>
<div id="LinkGroupsContainer" runat="server"></div>
<a id="ViewPagesLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("VIEW_PAGES")) %></a>
<a id="ViewThumbnailsLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("THUMBNAILS")) %></a>
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
