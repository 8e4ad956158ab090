<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Briefcases" %>
<asp:CheckBox id="ImagesCheck" runat="server" />
<asp:CheckBox id="TextCheck" runat="server" />
<asp:CheckBox id="EdocCheck" runat="server" />
<asp:CheckBox id="AnnotationsCheck" runat="server" />
<asp:CheckBox id="ShortcutsCheck" runat="server" />
<asp:CheckBox id="RMCheck" runat="server" />
<asp:CheckBox id="SignaturesCheck" runat="server" />
<asp:CheckBox id="VersionsCheck" runat="server" />
<asp:CheckBox id="PermanentRedactionsCheck" runat="server" />
<asp:RadioButton id="ExcludeSubfoldersButton" runat="server" />
<asp:RadioButton id="IncludeSubfoldersButton" runat="server" />
<asp:CheckBox id="FolderStructureCheck" runat="server" />
<asp:Panel id="panelDigSig" runat="server" />
<asp:CheckBox id="SignBriefcaseOnExportCheck" runat="server" />
