<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.RegisterServerDialog" %>
<form runat="server">
</form>
