<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsAttributes" %>
<%@ Register TagPrefix="uc" TagName="AccountsAttributesDlg" Src="~/AccountsAttributesDlg.ascx" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="GridControl2" runat="server" ColTypeList="Name Type" />
<uc:AccountsAttributesDlg ID="Dialog" runat="server" />
