<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.Footer" %>
<div id="ApplicationLinks" runat="server"></div>
<div id="FindSection" runat="server"></div>
<input type="text" id="FindInput" runat="server" />
<asp:Button id="FindButton" runat="server" OnClick="FindButton_Click" />
<input type="text" id="LocationInput" runat="server" />
<asp:Button id="LocationButton" runat="server" OnClick="LocationButton_Click" />
<div id="SavedSearchSection" runat="server"></div>
<select id="SavedSearchList" runat="server"></select>
<asp:Button id="RunSavedSearchButton" runat="server" OnClick="RunSavedSearchButton_Click" />
<select id="QuickEntriesList" runat="server"></select>
<asp:Button id="OpenQuickEntryButton" runat="server" OnClick="OpenQuickEntryButton_Click" />
<div id="SearchLinkSpan" runat="server"></div>
<div id="LoginInfo" runat="server"></div>
<div id="LanguageLabel" runat="server"></div>
<select id="LanguageDropDown" runat="server"></select>
<asp:Button id="ChangeLanguageButton" runat="server" OnClick="ChangeLanguageButton_Click" />
