<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RepositoryHome" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral" Src="~/RepositoryGeneral.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryOptions" Src="~/RepositoryOptions.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:RepositoryGeneral ID="RepositoryGeneralTab" runat="server" />
<uc:RepositoryOptions ID="RepositoryOptionTab" runat="server" />
</asp:Content>
