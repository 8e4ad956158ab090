<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Auditing" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:SearchBox ID="Search" runat="server" />
<uc:HelpToolbar ID="HelpRL_btn" runat="server" />
<uc:GridControl_jq ID="RolloverLogGrid" runat="server" ColTypeList="Name StartTime EndTime CurrentSize" />
</asp:Content>
