<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.LoginDialog" %>
<%@ Register TagPrefix="uc" TagName="LoginDialog" Src="~/Dialogs/LoginDialog.ascx" %>
<form runat="server">
<uc:LoginDialog ID="LoginDlg" runat="server" />
</form>
