<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Resetting" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<div><%= Server.HtmlEncode(StringTable.GetString("RESETTING_TO_DESCRIPTION")) %></div>
<button id="ResettingButton" runat="server"><%= Server.HtmlEncode(StringTable.GetString("RESETTING_TO_DEFAULT")) %></button>
