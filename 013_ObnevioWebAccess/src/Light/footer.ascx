<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.Footer" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<div id="ApplicationLinks" runat="server">
<a href="Main.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("BROWSE")) %></a>
<span id="SearchLinkSpan" runat="server"><a href="Search.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("SEARCH")) %></a></span>
<a href="Settings.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("SETTINGS")) %></a>
<a href="About.aspx?db=<%= Server.UrlEncode(RepositoryName) %>"><%= Server.HtmlEncode(StringTable.GetString("ABOUT")) %></a>
<div id="FindSection" runat="server">
<input type="text" id="FindInput" runat="server" />
<asp:Button id="FindButton" runat="server" OnClick="FindButton_Click" />
</div>
<div>
<input type="text" id="LocationInput" runat="server" />
<asp:Button id="LocationButton" runat="server" OnClick="LocationButton_Click" />
</div>
<div id="SavedSearchSection" runat="server">
<select id="SavedSearchList" runat="server"></select>
<asp:Button id="RunSavedSearchButton" runat="server" OnClick="RunSavedSearchButton_Click" />
</div>
<div>
<select id="QuickEntriesList" runat="server"></select>
<asp:Button id="OpenQuickEntryButton" runat="server" OnClick="OpenQuickEntryButton_Click" />
</div>
<div id="LoginInfo" runat="server"></div>
</div>
<div>
<label id="LanguageLabel" runat="server"></label>
<select id="LanguageDropDown" runat="server"></select>
<asp:Button id="ChangeLanguageButton" runat="server" OnClick="ChangeLanguageButton_Click" />
</div>
<div><%= Server.HtmlEncode(StringTable.GetString("OBNEVIO_WEB_ACCESS_LIGHT_FOOTER")) %></div>
