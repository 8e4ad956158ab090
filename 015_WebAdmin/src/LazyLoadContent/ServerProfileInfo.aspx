<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.ServerProfileInfo" %>
<form runat="server">
</form>
