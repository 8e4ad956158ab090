<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Export.MultiDocImageExportPickerPage" %>
<%@ Register TagPrefix="uc" TagName="PagePickerCtrl" Src="~/Dialogs/PagePickerCtrl.ascx" %>
<html>
<head runat="server"><title id="PageTitleEl" runat="server"></title></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<img id="EntryIcon" runat="server" />
<div id="tbEntryPath" runat="server"></div>
<asp:TextBox id="tbEntryPathTextBox" runat="server" />
<div id="MainForm" runat="server"></div>
<wa:WatermarksControl2 id="WatermarksCtrl" runat="server" />
<div id="WatermarkPanel" runat="server"></div>
<uc:PagePickerCtrl id="PagePicker" runat="server" />
<div id="ImageFormatHeader" runat="server"></div>
<asp:DropDownList id="ImageFormatDD" runat="server" />
<div id="PasswordSection" runat="server"></div>
<asp:TextBox id="PasswordBox" runat="server" />
<a id="SettingsLink" runat="server"></a>
<asp:HiddenField id="PageCount" runat="server" />
<asp:CheckBox id="ApplyToAllCB" runat="server" />
<asp:Literal id="SetDocTitle" runat="server" />
<asp:Literal id="SetActiveTab" runat="server" />
</form>
</body>
</html>
