<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsRights_Effective" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="AssignGridControl_EF" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="EffectiveGridControl_EF" runat="server" ColTypeList="Name Type" />
