<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Templates" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="TemplateDeleteDialog" Src="~/Dialogs/TemplateDeleteDialog.ascx" %>
<uc:TemplateDeleteDialog ID="TemplateDeleteDlg" runat="server" />
<uc:SearchBox ID="TemplateSearch" runat="server" />
<uc:HelpToolbar ID="HelpToolbar1" runat="server" />
<uc:GridControl_jq ID="TemplateGrid" runat="server" ColTypeList="Name Description" />
