<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.MergeField" %>
<%@ Register TagPrefix="uc" TagName="FieldItemList" Src="~/FieldItemList.ascx" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<uc:GridControl_jq ID="MergeFieldGrid" runat="server" ColTypeList="Name Type" />
<uc:FieldItemList ID="FieldItemListCtrl" runat="server" />
