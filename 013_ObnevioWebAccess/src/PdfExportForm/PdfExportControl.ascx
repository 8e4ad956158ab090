<%@ Control Language="C#" Inherits="Obnevio.WebAccess.PdfExportForm.PdfExportControl" %>
<%@ Register TagPrefix="uc" TagName="PagePickerCtrl" Src="~/Dialogs/PagePickerCtrl.ascx" %>
<div id="ErrorMessage" runat="server"></div>
<div id="MainForm" runat="server"></div>
<div id="WatermarkPanel" runat="server"></div>
<wa:WatermarksControl2 id="WatermarksCtrl" runat="server" />
<asp:Panel id="SelectPagesPanel" runat="server" />
<uc:PagePickerCtrl id="PageSelection" runat="server" />
<asp:Panel id="DocumentSecurityPanel" runat="server" />
<asp:TextBox id="PdfPassword" runat="server" />
<asp:HiddenField id="tokenValue" runat="server" />
<asp:HiddenField id="PageCount" runat="server" />
<asp:HiddenField id="RequiresReconnect" runat="server" />
<asp:Button id="OkButton" runat="server" OnClick="OkClick" />
<asp:Button id="CancelButton" runat="server" OnClick="CancelClick" />
