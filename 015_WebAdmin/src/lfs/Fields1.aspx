<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Fields1" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="Fields" Src="~/Fields.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:Fields ID="FieldTab" runat="server" />
</asp:Content>
