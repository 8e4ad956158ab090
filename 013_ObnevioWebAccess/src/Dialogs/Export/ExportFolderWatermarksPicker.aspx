<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Export.ExportFolderWatermarksPickerPage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<img id="EntryIcon" runat="server" />
<div id="tbEntryPath" runat="server"></div>
<asp:TextBox id="tbEntryPathTextBox" runat="server" />
<div id="MainForm" runat="server"></div>
<div id="WatermarkPanel" runat="server"></div>
<wa:WatermarksControl2 id="WatermarksCtrl" runat="server" />
<asp:CheckBox id="ApplyToAllCB" runat="server" />
</form>
</body>
</html>
