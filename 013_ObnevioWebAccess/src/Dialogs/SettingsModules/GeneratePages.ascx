<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.GeneratePages" %>
<asp:CheckBox id="PreserveAnnotationsCheck" runat="server" />
<asp:CheckBox id="GeneratePagesAsMonochromeCheck" runat="server" />
