<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Dialogs.SelectTrustee" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="SearchTrusteeGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="SearchMultiTrusteeGrid" runat="server" ColTypeList="Name Type" />
