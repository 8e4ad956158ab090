<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ExportText" %>
<asp:CheckBox id="UnicodeCheck" runat="server" />
<asp:CheckBox id="ReplaceTextCheck" runat="server" />
<input type="text" id="RedactionCharacterInput" runat="server" />
<asp:RadioButton id="SeparateFilesButton" runat="server" />
<asp:RadioButton id="SameFileButton" runat="server" />
<asp:CheckBox id="InsertBreaksButton" runat="server" />
