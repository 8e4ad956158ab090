<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Events" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:SearchBox ID="EventSearch" runat="server" />
<uc:HelpToolbar ID="HelpToolbarEvent" runat="server" />
<uc:GridControl_jq ID="EventGrid" runat="server" ColTypeList="Name Description" />
