<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.SelectTrusteeDialog" %>
<%@ Register TagPrefix="uc" TagName="SelectTrustee" Src="~/Dialogs/SelectTrustee.ascx" %>
<form runat="server">
<uc:SelectTrustee ID="SelectTrusteeDlg" runat="server" />
</form>
