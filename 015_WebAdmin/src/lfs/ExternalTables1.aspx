<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ExternalTables1" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="ExternalTables" Src="~/ExternalTables.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:ExternalTables ID="ExtTableCtrl" runat="server" />
</asp:Content>
