<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.TagDetails" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="Watermark" Src="~/Watermark.ascx" %>
<uc:GridControl_jq ID="AssignedTrusteeGrid" runat="server" ColTypeList="Name Type" />
<uc:Watermark ID="WatermarkTab" runat="server" />
