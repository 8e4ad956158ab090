<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.TrusteeToolBar" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="HelpBtn" runat="server" />
