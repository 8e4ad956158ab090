<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Accounts_ldap_Accounts" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="TrusteeToolBar" Src="~/TrusteeToolBar.ascx" %>
<uc:TrusteeToolBar ID="ToolBar" runat="server" />
<uc:SearchBox ID="search" runat="server" />
<uc:GridControl_jq ID="GridControl5" runat="server" ColTypeList="Name Type Status LastLogin LDAPDirectoryEntryName" />
