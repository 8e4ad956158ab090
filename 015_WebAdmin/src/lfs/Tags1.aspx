<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Tags1" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Tags" Src="~/Tags.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Tags ID="TagTab" runat="server" />
</asp:Content>
