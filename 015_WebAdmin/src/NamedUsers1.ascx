<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.NamedUsers1" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="NamedUserEdit" Src="~/NamedUserEdit.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:SearchBox ID="Search" runat="server" />
<uc:GridControl_jq ID="NamedUserGrid" runat="server" ColTypeList="Name Status LastLogin" />
<uc:NamedUserEdit ID="NamedUserEdit" runat="server" />
