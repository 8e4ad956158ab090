<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.DocumentRelationships" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="DocLinks" Src="~/DocLinks.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:DocLinks ID="DocLinkTab" runat="server" />
</asp:Content>
