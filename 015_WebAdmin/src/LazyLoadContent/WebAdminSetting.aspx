<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.LazyLoadContent.WebAdminSetting" %>
<%@ Register TagPrefix="uc" TagName="HelpDisplay" Src="~/HelpDisplay.ascx" %>
<%@ Register TagPrefix="uc" TagName="TimeZone" Src="~/TimeZone.ascx" %>
<%@ Register TagPrefix="uc" TagName="ToolbarDisplay" Src="~/ToolbarDisplay.ascx" %>
<form runat="server">
<uc:ToolbarDisplay ID="ToolbarDisplayCtrl" runat="server" />
<uc:TimeZone ID="TimeZoneCtrl" runat="server" />
<select id="LanguageSel" runat="server"></select>
<uc:HelpDisplay ID="HelpDisplayCtrl" runat="server" />
</form>
