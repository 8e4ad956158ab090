<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ChangePassword" %>
<div id="AccountInfo" runat="server"></div>
<button id="ChangePasswordButton" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("CHANGE_PASSWORD")) %></button>
<div id="CannotChangePasswordMsg" runat="server"></div>
