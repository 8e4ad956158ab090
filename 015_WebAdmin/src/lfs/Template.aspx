<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Template" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="TemplateDetails" Src="~/TemplateDetails.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:TemplateDetails ID="TemplateDetailsCtrl" runat="server" />
</asp:Content>
