<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountWindows" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Account_Windows" Src="~/Account_Windows.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Account_Windows ID="Windows" runat="server" />
</asp:Content>
