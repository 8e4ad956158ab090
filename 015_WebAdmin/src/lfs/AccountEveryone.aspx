<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountEveryone" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="EveryoneInfo" Src="~/EveryoneInfo.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:EveryoneInfo ID="Everyone" runat="server" />
</asp:Content>
