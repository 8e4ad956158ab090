<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.RepositoryHome.RepositoryGeneral_CatalogDlg" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="HelpBtn" runat="server" />
<uc:GridControl_jq ID="GridControl2" runat="server" ColTypeList="Name Status" />
