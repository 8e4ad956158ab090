<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Fields" %>
<%@ Register TagPrefix="uc" TagName="FieldProperty" Src="~/FieldProperty.ascx" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="MergeField" Src="~/MergeField.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:FieldProperty ID="FieldPropertyCtrl" runat="server" />
<uc:MergeField ID="MergeFieldCtrl" runat="server" />
<uc:HelpToolbar ID="Help_FieldDiv_btn" runat="server" />
<uc:SearchBox ID="FieldSearch" runat="server" />
<uc:GridControl_jq ID="FieldGrid" runat="server" ColTypeList="Name Type Width DefaultValue IsRequired IsIndexed" />
