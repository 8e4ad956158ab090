<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CycleDefinitions" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:GridControl_jq ID="AnnualDefinitionGrid" runat="server" ColTypeList="Name Description" />
<uc:GridControl_jq ID="WeeklyDefinitionGrid" runat="server" ColTypeList="Name Description" />
<uc:SearchBox ID="CycleSearch" runat="server" />
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="CycleGrid" runat="server" ColTypeList="Name Description" />
