<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.MultiDocTextPagePickerPage" %>
<%@ Register TagPrefix="uc" TagName="PagePickerCtrl" Src="~/Dialogs/PagePickerCtrl.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<img id="EntryIcon" runat="server" />
<div id="tbEntryPath" runat="server"></div>
<asp:TextBox id="tbEntryPathTextBox" runat="server" />
<div id="MainForm" runat="server"></div>
<uc:PagePickerCtrl id="PagePicker" runat="server" />
<asp:CheckBox id="ApplyToAllCB" runat="server" />
<asp:HiddenField id="PageCount" runat="server" />
<asp:Literal id="SetDocTitle" runat="server" />
</form>
</body>
</html>
