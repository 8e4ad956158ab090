<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Accounts_ldap_ServerProfiles" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:HelpToolbar ID="HelpToolbar1" runat="server" />
<uc:SearchBox ID="Search_ServerProfile" runat="server" />
<uc:GridControl_jq ID="GridControl3" runat="server" ColTypeList="Name Description" />
