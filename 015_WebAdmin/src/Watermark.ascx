<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Watermark" %>
<%@ Register TagPrefix="uc" TagName="TokenSelector" Src="~/TokenSelector.ascx" %>
<uc:TokenSelector ID="HeaderText" runat="server" />
<uc:TokenSelector ID="FooterText" runat="server" />
