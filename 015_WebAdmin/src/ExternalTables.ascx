<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ExternalTables" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:SearchBox ID="ExtTableSearch" runat="server" />
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="ExtTableGrid" runat="server" ColTypeList="Name DatabaseName Schema TableName" />
