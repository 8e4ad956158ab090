<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ObnevioGroupsInfo" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="AccountsAttributes" Src="~/AccountsAttributes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsAuditing" Src="~/AccountsAuditing.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsRights" Src="~/AccountsRights.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsTags" Src="~/AccountsTags.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsWatermarks" Src="~/AccountsWatermarks.ascx" %>
<%@ Register TagPrefix="uc" TagName="Clone" Src="~/Controls/Commom/Clone.ascx" %>
<%@ Register TagPrefix="uc" TagName="ObnevioGroupsGeneral" Src="~/ObnevioGroupsGeneral.ascx" %>
<%@ Register TagPrefix="uc" TagName="ObnevioGroupsMembers" Src="~/ObnevioGroupsMembers.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Clone ID="Clone1" runat="server" />
<uc:ObnevioGroupsGeneral ID="General" runat="server" />
<uc:ObnevioGroupsMembers ID="Members" runat="server" />
<uc:AccountsRights ID="Rights" runat="server" />
<uc:AccountsTags ID="Tags" runat="server" />
<uc:AccountsAuditing ID="Auditing" runat="server" />
<uc:AccountsWatermarks ID="Watermarks" runat="server" />
<uc:AccountsAttributes ID="Attributes" runat="server" />
</asp:Content>
