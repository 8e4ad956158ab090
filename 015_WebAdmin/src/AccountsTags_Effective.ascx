<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsTags_Effective" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="EffectiveGridControl_TG" runat="server" ColTypeList="Name Description TagWatermark" />
