<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Resetting" %>
<button id="ResettingButton" runat="server"></button>
