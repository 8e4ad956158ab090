<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.EveryoneInfo" %>
<%@ Register TagPrefix="uc" TagName="AccountsAttributes" Src="~/AccountsAttributes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsAuditing" Src="~/AccountsAuditing.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsRights" Src="~/AccountsRights.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsTags" Src="~/AccountsTags.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsWatermarks" Src="~/AccountsWatermarks.ascx" %>
<%@ Register TagPrefix="uc" TagName="WindowsAccountsAuthentication" Src="~/WindowsAccountsAuthentication.ascx" %>
<uc:WindowsAccountsAuthentication ID="Authentication" runat="server" />
<uc:AccountsRights ID="Rights" runat="server" />
<uc:AccountsTags ID="Tags" runat="server" />
<uc:AccountsAuditing ID="Auditing" runat="server" />
<uc:AccountsWatermarks ID="Watermarks" runat="server" />
<uc:AccountsAttributes ID="AttributeTab" runat="server" />
