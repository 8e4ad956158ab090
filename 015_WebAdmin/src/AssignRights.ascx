<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AssignRights" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="TrusteeGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="AssignedTemplateRightsGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="AssignedFieldRightsGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="TemplateFieldRightsGrid" runat="server" ColTypeList="Name Type" />
