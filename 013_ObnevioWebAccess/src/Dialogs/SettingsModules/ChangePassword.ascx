<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ChangePassword" %>
<div id="AccountInfo" runat="server"></div>
<button id="ChangePasswordButton" runat="server"></button>
<div id="CannotChangePasswordMsg" runat="server"></div>
