<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RepositorySession" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:SearchBox ID="SessionSearch" runat="server" />
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="RepositorySessionGrid" runat="server" ColTypeList="UserName ClientMachine Application LicenseType InactiveDuration" />
