<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Tag" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="TagDetails" Src="~/TagDetails.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:TagDetails ID="TagDetailsCtrl" runat="server" />
</asp:Content>
