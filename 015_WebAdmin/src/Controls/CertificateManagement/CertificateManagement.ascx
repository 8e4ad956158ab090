<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.CertificateManagement.CertificateManagement" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchBox" Src="~/SearchBox.ascx" %>
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:SearchBox ID="search" runat="server" />
<uc:GridControl_jq ID="GridControl1" runat="server" ColTypeList="Subject IssuedBy ValidFrom ValidTo Thumbprint" />
