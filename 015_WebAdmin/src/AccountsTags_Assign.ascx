<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsTags_Assign" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="AssignGridControl_TG" runat="server" ColTypeList="Name Description TagWatermark" />
