<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.VolumeContentChecksum" %>
<form runat="server">
</form>
