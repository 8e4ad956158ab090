<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CutoffInstructions" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:SearchBox ID="CutoffSearch" runat="server" />
<uc:HelpToolbar ID="HelpToolbar1" runat="server" />
<uc:GridControl_jq ID="CutoffGrid" runat="server" ColTypeList="Name Description" />
