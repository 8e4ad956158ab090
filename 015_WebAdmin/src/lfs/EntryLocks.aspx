<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.EntryLocks" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="EntryLockGrid" runat="server" ColTypeList="Name LockedBy DateEntryLocked" />
</asp:Content>
