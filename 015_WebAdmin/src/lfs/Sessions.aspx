<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Sessions" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="RepositorySession" Src="~/RepositorySession.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:RepositorySession ID="SessionControl" runat="server" />
</asp:Content>
