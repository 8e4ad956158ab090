<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountLDAP" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Accounts_ldap" Src="~/Accounts_ldap.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Accounts_ldap ID="Ldap" runat="server" />
</asp:Content>
