<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ObnevioAccountsInfo" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="AccountsAttributes" Src="~/AccountsAttributes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsAuditing" Src="~/AccountsAuditing.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsGroups" Src="~/AccountsGroups.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsRights" Src="~/AccountsRights.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsTags" Src="~/AccountsTags.ascx" %>
<%@ Register TagPrefix="uc" TagName="LaserfiheAccountGeneral" Src="~/LaserfiheAccountGeneral.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:LaserfiheAccountGeneral ID="General" runat="server" />
<uc:AccountsGroups ID="Groups" runat="server" />
<uc:AccountsRights ID="Rights" runat="server" />
<uc:AccountsTags ID="Tags" runat="server" />
<uc:AccountsAuditing ID="Auditing" runat="server" />
<uc:AccountsAttributes ID="Attributes" runat="server" />
</asp:Content>
