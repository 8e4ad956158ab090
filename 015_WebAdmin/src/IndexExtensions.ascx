<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.IndexExtensions" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="ExtensionGrid" runat="server" ColTypeList="Extension Description" />
