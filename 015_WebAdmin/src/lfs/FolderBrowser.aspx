<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.FolderBrowser" %>
<form runat="server">
</form>
