<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ServerSettings" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="SysManagerGrid" runat="server" ColTypeList="Name Type" />
