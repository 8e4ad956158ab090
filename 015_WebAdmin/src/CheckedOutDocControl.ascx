<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.CheckedOutDocControl" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:GridControl_jq ID="CheckedoutDocGrid" runat="server" ColTypeList="Name LockedBy DateCheckedOut Extension" />
