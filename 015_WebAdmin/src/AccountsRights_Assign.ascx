<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsRights_Assign" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="AssignGridControl_RT" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="EffectiveGridControl_RT" runat="server" ColTypeList="Name Type" />
