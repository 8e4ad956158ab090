<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Dialogs.TemplateDeleteDialog" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="AssociatedFieldGrid" runat="server" ColTypeList="Name Type" />
