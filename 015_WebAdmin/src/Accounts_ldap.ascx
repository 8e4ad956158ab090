<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Accounts_ldap" %>
<%@ Register TagPrefix="uc" TagName="Accounts_ldap_Accounts" Src="~/Accounts_ldap_Accounts.ascx" %>
<%@ Register TagPrefix="uc" TagName="Accounts_ldap_ServerProfiles" Src="~/Accounts_ldap_ServerProfiles.ascx" %>
<uc:Accounts_ldap_Accounts ID="Accounts" runat="server" />
<uc:Accounts_ldap_ServerProfiles ID="ServerProfiles" runat="server" />
