<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ServerHome" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="NamedUsers1" Src="~/NamedUsers1.ascx" %>
<%@ Register TagPrefix="uc" TagName="ServerGeneral" Src="~/ServerGeneral.ascx" %>
<%@ Register TagPrefix="uc" TagName="ServerSession" Src="~/ServerSession.ascx" %>
<%@ Register TagPrefix="uc" TagName="ServerSettings" Src="~/ServerSettings.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:ServerGeneral ID="GeneralPane" runat="server" />
<uc:ServerSettings ID="SettingsPane" runat="server" />
<uc:ServerSession ID="SessionPane" runat="server" />
<uc:NamedUsers1 ID="NamedUsersPane" runat="server" />
</asp:Content>
