<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.common.Home" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<% foreach (WebAdmin.WebComponent component in WebAdmin.WebComponents.Components) { if (component.Enabled) { %>
<div class="<%: component.CssStyle %>"><a href="<%: component.HomeUrl %>"><%: component.Title_Local %></a></div>
<% } } %>
</asp:Content>
