<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.ChangeDBMSConnDialog" %>
<form runat="server">
</form>
