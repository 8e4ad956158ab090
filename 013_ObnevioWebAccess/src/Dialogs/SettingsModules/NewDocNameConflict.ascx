<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.NewDocNameConflict" %>
<asp:RadioButton id="NotVersionOptionPrompt" runat="server" />
<asp:RadioButton id="NotVersionOptionRename" runat="server" />
<asp:RadioButton id="NotVersionOptionNewVersion" runat="server" />
<asp:RadioButton id="NotVersionOptionOverwrite" runat="server" />
<asp:RadioButton id="VersionOptionPrompt" runat="server" />
<asp:RadioButton id="VersionOptionRename" runat="server" />
<asp:RadioButton id="VersionOptionNewVersion" runat="server" />
