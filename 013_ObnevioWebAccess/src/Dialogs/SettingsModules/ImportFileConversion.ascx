<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ImportFileConversion" %>
<input type="hidden" id="ExtensionsList" runat="server" />
