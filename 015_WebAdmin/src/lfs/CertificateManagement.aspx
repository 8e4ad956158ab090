<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CertificateManagement" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="CertificateManagement" Src="~/Controls/CertificateManagement/CertificateManagement.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:CertificateManagement ID="CertificateManagement1" runat="server" />
</asp:Content>
