<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsRights" %>
<%@ Register TagPrefix="uc" TagName="AccountsRights_Assign" Src="~/AccountsRights_Assign.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsRights_Effective" Src="~/AccountsRights_Effective.ascx" %>
<uc:AccountsRights_Assign ID="Assign_RT" runat="server" />
<uc:AccountsRights_Effective ID="Effective_RT" runat="server" />
