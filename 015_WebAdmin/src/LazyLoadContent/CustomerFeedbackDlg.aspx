<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.CustomerFeedbackDlg" %>
<form runat="server">
</form>
