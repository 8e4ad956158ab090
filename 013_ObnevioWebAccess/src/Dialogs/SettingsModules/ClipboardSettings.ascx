<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ClipboardSettings" %>
<asp:CheckBox id="CopyACLs" runat="server" />
