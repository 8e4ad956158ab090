<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CreateAccounts_Windows" %>
<%@ Register TagPrefix="uc" TagName="AccountSelectGroups" Src="~/Controls/Trustees/AccountSelectGroups.ascx" %>
<uc:AccountSelectGroups ID="AccountSelectGroups" runat="server" />
