<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CheckedOutDocuments" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="CheckedOutDocControl" Src="~/CheckedOutDocControl.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:CheckedOutDocControl ID="CheckedOutDocControl" runat="server" />
</asp:Content>
