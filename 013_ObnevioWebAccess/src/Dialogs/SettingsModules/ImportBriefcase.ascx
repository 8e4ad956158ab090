<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ImportBriefcase" %>
<asp:RadioButton id="FolderConflictOption_Merge" runat="server" />
<asp:RadioButton id="FolderConflictOption_NewName" runat="server" />
