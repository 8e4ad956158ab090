<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumesDefaultSecurity" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="VolumeSecurity" Src="~/VolumeSecurity.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:VolumeSecurity ID="Security" runat="server" />
</asp:Content>
