<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.PagePickerPage" %>
<%@ Register TagPrefix="uc" TagName="PagePickerCtrl" Src="~/Dialogs/PagePickerCtrl.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<div id="MainForm" runat="server"></div>
<uc:PagePickerCtrl id="PagePicker" runat="server" />
<asp:HiddenField id="PageCount" runat="server" />
</form>
</body>
</html>
