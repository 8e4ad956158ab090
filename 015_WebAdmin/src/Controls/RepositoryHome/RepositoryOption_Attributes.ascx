<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.RepositoryHome.RepositoryOption_Attributes" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="HelpBtn" runat="server" />
