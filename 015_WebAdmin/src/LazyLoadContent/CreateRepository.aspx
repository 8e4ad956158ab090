<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.CreateRepository" %>
<form runat="server">
<div id="dblist" runat="server"></div>
</form>
