<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.FindTrustee" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<form runat="server">
<uc:GridControl_jq ID="SearchTrusteeGrid" runat="server" ColTypeList="Name Type" />
</form>
