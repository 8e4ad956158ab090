<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsReasons" %>
<%@ Register TagPrefix="uc" TagName="AccountsReasons_assign" Src="~/AccountsReasons_assign.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsReasons_effective" Src="~/AccountsReasons_effective.ascx" %>
<uc:AccountsReasons_assign ID="Assign" runat="server" />
<uc:AccountsReasons_effective ID="Effective" runat="server" />
