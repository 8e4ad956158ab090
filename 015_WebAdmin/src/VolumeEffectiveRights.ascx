<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeEffectiveRights" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="EffectiveGridControl_EF" runat="server" ColTypeList="Name Type" />
