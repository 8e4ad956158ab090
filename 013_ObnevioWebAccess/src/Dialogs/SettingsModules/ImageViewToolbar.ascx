<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ImageViewToolbar" %>
<input type="hidden" id="MadeChanges" runat="server" />
<input type="hidden" id="SelectedActions" runat="server" />
<input type="hidden" id="SelectedActionsShowText" runat="server" />
