<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountLF" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Accounts_obnevio" Src="~/Accounts_obnevio.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Accounts_obnevio ID="Obnevio" runat="server" />
</asp:Content>
