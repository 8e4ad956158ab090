<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CreateAccounts" %>
<%@ Register TagPrefix="uc" TagName="CreateAccounts_Windows" Src="~/CreateAccounts_Windows.ascx" %>
<%@ Register TagPrefix="uc" TagName="CreateAccounts_group" Src="~/CreateAccounts_group.ascx" %>
<%@ Register TagPrefix="uc" TagName="CreateAccounts_obnevio" Src="~/CreateAccounts_obnevio.ascx" %>
<form runat="server">
<uc:CreateAccounts_Windows ID="Windows" runat="server" />
<uc:CreateAccounts_group ID="Group" runat="server" />
<uc:CreateAccounts_obnevio ID="Obnevio" runat="server" />
</form>
