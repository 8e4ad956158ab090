<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ExportFileNaming" %>
<input type="text" id="PagePrefixInput" runat="server" />
<input type="text" id="PageNumberLengthInput" runat="server" />
