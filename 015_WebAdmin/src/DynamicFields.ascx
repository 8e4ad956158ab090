<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.DynamicFields" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="DynamicFieldGrid" runat="server" ColTypeList="Name DatabaseName TableName" />
