<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.SearchOptions" %>
<asp:CheckBox id="UseFuzzyCheck" runat="server" />
<asp:RadioButton id="PercentageButton" runat="server" />
<input type="text" id="PercentageInput" runat="server" />
<asp:RadioButton id="LettersButton" runat="server" />
<input type="text" id="LettersInput" runat="server" />
<asp:CheckBox id="PartialMatchesCheck" runat="server" />
<asp:CheckBox id="EnableStemmingCheck" runat="server" />
<asp:CheckBox id="QuickSearchWithinFolderCheck" runat="server" />
<asp:DropDownList id="SearchCollationDD" runat="server" />
<div id="DefaultKeywordMatchPromptLabel" runat="server"></div>
<select id="DefaultKeywordMatch" runat="server"></select>
<div id="DefaultKeywordMatchLabel" runat="server"></div>
