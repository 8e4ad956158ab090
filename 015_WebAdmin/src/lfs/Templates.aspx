<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Templates1" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Templates" Src="~/Templates.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Templates ID="TemplateTab" runat="server" />
</asp:Content>
