<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.SearchResultsDisplay" %>
<select id="ImageHighlightSelect" runat="server"></select>
<asp:CheckBox id="ContextLinesCheck" runat="server" />
<asp:Label id="ContextHitLengthLabel" runat="server" />
<asp:TextBox id="ContextHitLengthTB" runat="server" />
<asp:CheckBox id="ShortcutsCheck" runat="server" />
<asp:CheckBox id="LatestVersionsCheck" runat="server" />
<asp:CheckBox id="LimitTextSearchCheck" runat="server" />
<asp:TextBox id="FullTextSearchLimitTB" runat="server" />
<asp:Label id="ResultsLbl" runat="server" />
<asp:Label id="FullTextSearchLimitLabel" runat="server" />
