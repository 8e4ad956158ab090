<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.EffectiveRights" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="TemplateEffectiveRightsGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="FieldEffectiveRightsGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="TemplateFieldEffectiveRightsGrid" runat="server" ColTypeList="Name Type" />
