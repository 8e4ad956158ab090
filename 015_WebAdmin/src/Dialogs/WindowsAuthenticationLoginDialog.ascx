<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Dialogs.WindowsAuthenticationLoginDialog" %>
<input type="text" id="WinAuth_Name" runat="server" />
<input type="hidden" id="IsAuthenServiceOn" runat="server" />
