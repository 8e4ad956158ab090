<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ViewEvents" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral_CatalogDlg" Src="~/Controls/RepositoryHome/RepositoryGeneral_CatalogDlg.ascx" %>
<form runat="server">
<uc:RepositoryGeneral_CatalogDlg ID="Catalog" runat="server" />
</form>
