<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CreateAccounts_group" %>
<%@ Register TagPrefix="uc" TagName="GroupsBox" Src="~/GroupsBox.ascx" %>
<uc:GroupsBox ID="GroupsBox" runat="server" />
