<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Dialogs.LoginDialog" %>
<span id="RepositoryNameSpan" runat="server"></span>
<span id="LoginErrorSpan" runat="server"></span>
