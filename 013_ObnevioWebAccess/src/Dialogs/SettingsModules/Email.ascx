<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Email" %>
<div id="EmailSettingsSection" runat="server"></div>
<asp:CheckBox id="WarnCheck" runat="server" />
<input type="text" id="WarnSizeInput" runat="server" />
<asp:CheckBox id="CombineCheck" runat="server" />
<asp:TextBox id="DefaultEmailMessage" runat="server" />
<div id="MaxCharsWarning" runat="server"></div>
<asp:TextBox id="DefaultEmailFooter" runat="server" />
<div id="CannotModifyEmailSettings" runat="server"></div>
