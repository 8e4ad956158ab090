<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeAssignRights" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="TrusteeGrid" runat="server" ColTypeList="Name Type" />
<uc:GridControl_jq ID="AssignedRightsGrid" runat="server" ColTypeList="Name Type" />
