<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Autoname" %>
<input type="text" id="DocumentNameInput" runat="server" />
<asp:CheckBox id="ImportCheck" runat="server" />
<asp:CheckBox id="BlankDocCheck" runat="server" />
<asp:CheckBox id="FromPagesCheck" runat="server" />
<asp:CheckBox id="EmailCheck" runat="server" />
<asp:CheckBox id="ScanCheck" runat="server" />
<input type="text" id="CountInput" runat="server" />
