<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Index" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="IndexConfigure" Src="~/IndexConfigure.ascx" %>
<%@ Register TagPrefix="uc" TagName="IndexExtensions" Src="~/IndexExtensions.ascx" %>
<%@ Register TagPrefix="uc" TagName="IndexStatus" Src="~/IndexStatus.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:IndexConfigure ID="IndexConfigureTab" runat="server" />
<uc:IndexStatus ID="IndexStatusTab" runat="server" />
<uc:IndexExtensions ID="IndexExtensionTab" runat="server" />
</asp:Content>
