<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.Settings" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<h1><%= Server.HtmlEncode(StringTable.GetString("SETTINGS")) %></h1>
<div id="SearchOptions" runat="server">
<a href="SearchSettings.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("SEARCH_OPTIONS")) %></a>
<a href="EditSavedSearches.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("SAVED_SEARCHES")) %></a>
</div>
<div><a href="ViewSettings.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("VIEW_OPTIONS_TITLE")) %></a></div>
<div><a href="RegionalSettings.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("REGIONAL_SETTINGS")) %></a></div>
<div><a href="MemorySettings.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("BOOKMARKS_TITLE")) %></a></div>
<div id="PasswordLink" runat="server"><a href="ChangePassword.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("CHANGE_PASSWORD")) %></a></div>
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
