<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.SetDocuSignAccount" %>
<input type="text" id="DocuSignEmail" runat="server" />
<button id="DocuSignValidate" runat="server"></button>
