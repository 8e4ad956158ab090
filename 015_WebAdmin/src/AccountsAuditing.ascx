<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsAuditing" %>
<%@ Register TagPrefix="uc" TagName="AccountsAuditEvents" Src="~/AccountsAuditEvents.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsReasons" Src="~/AccountsReasons.ascx" %>
<uc:AccountsAuditEvents ID="AuditEvents" runat="server" />
<uc:AccountsReasons ID="AccountsReasonsTabs" runat="server" />
