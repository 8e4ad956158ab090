<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsAuditEvents" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="AuditGridControl_AU" runat="server" ColTypeList="Name Type" />
