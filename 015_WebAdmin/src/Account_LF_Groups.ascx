<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Account_LF_Groups" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="TrusteeToolBar" Src="~/TrusteeToolBar.ascx" %>
<uc:SearchBox ID="ToolBar_Search" runat="server" />
<uc:TrusteeToolBar ID="ToolBar" runat="server" />
<uc:GridControl_jq ID="GridControl2" runat="server" ColTypeList="Name Description" />
