<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.WindowsAuthenticationLoginDialog" %>
<%@ Register TagPrefix="uc" TagName="WindowsAuthenticationLoginDialog" Src="~/Dialogs/WindowsAuthenticationLoginDialog.ascx" %>
<form runat="server">
<uc:WindowsAuthenticationLoginDialog ID="WindowsAuthDialog" runat="server" />
</form>
