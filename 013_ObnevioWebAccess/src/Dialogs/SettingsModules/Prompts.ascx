<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Prompts" %>
<asp:CheckBox id="PageDelete" runat="server" />
<asp:CheckBox id="AnnDelete" runat="server" />
<asp:CheckBox id="MoveCopySC" runat="server" />
<asp:CheckBox id="SaveDocument" runat="server" />
<asp:CheckBox id="ScanMode" runat="server" />
<asp:CheckBox id="ExitLF" runat="server" />
<asp:CheckBox id="InsertBeforePage" runat="server" />
<asp:CheckBox id="DeleteEmptyDoc" runat="server" />
<asp:CheckBox id="RecycleEntries" runat="server" />
<asp:CheckBox id="CreateNewFolder" runat="server" />
<asp:CheckBox id="ConfirmWarnVersionNoSave" runat="server" />
<asp:CheckBox id="ConfirmWarnNoLocationsForRange" runat="server" />
<asp:CheckBox id="ConfirmStartTrackingVersions" runat="server" />
<asp:CheckBox id="ConfirmCancelMultiColumnSort" runat="server" />
<asp:Button id="EnableAll" runat="server" />
