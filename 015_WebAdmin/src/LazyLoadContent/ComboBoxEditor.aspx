<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.ComboBoxEditor" %>
<form runat="server">
</form>
