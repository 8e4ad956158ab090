<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RecycleBin" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="RecycleBinConfig" Src="~/Dialogs/RecycleBinConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="RestoreDialog" Src="~/Dialogs/RestoreDialog.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:RecycleBinConfig ID="RBConfig" runat="server" />
<uc:RestoreDialog ID="RestoreDialog" runat="server" />
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="RecycleBinGrid" runat="server" ColTypeList="Name Type DeletionDate Extension" />
</asp:Content>
