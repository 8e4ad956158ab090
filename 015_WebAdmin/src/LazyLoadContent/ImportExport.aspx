<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.ImportExport" %>
<form runat="server">
</form>
