<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.RecycleBinColumns" %>
<input type="hidden" id="BasicOptionsInput" runat="server" />
<input type="hidden" id="SelectedNamesInput" runat="server" />
<input type="hidden" id="SelectedOptionsInput" runat="server" />
<input type="hidden" id="MadeChanges" runat="server" />
