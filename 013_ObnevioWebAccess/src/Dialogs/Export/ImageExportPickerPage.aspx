<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Export.ImageExportPickerPage" %>
<%@ Register TagPrefix="uc" TagName="PagePickerCtrl" Src="~/Dialogs/PagePickerCtrl.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<div id="MainForm" runat="server"></div>
<div id="WatermarkPanel" runat="server"></div>
<wa:WatermarksControl2 id="WatermarksCtrl" runat="server" />
<uc:PagePickerCtrl id="PagePicker" runat="server" />
<asp:DropDownList id="ImageFormatDD" runat="server" />
<div id="PasswordSection" runat="server"></div>
<asp:TextBox id="PasswordBox" runat="server" />
<asp:HiddenField id="PageCount" runat="server" />
</form>
</body>
</html>
