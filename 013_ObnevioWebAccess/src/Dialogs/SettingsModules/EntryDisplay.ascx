<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.EntryDisplay" %>
<asp:RadioButton id="ColorByTemplateButton" runat="server" />
<asp:RadioButton id="ColorByVolumeButton" runat="server" />
<asp:CheckBox id="UseDocIconsForEdocsButton" runat="server" />
<asp:CheckBox id="LatestVersionsOnlyCheck" runat="server" />
<asp:CheckBox id="EnableThumbnailViewCheck" runat="server" />
<asp:CheckBox id="GroupByEntryTypeCheck" runat="server" />
