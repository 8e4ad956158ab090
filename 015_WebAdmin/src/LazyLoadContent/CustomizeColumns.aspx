<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.CustomizeColumns" %>
<form runat="server">
</form>
