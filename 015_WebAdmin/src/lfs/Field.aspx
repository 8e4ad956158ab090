<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Field" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="FieldDetails" Src="~/FieldDetails.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:FieldDetails ID="FieldDetailsCtrl" runat="server" />
</asp:Content>
