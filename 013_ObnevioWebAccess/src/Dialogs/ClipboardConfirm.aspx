<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ClipboardConfirm" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="MessageDiv" runat="server"></div>
<asp:Label id="MessageLbl" runat="server" />
<div id="PageLocationPicker" runat="server"></div>
<asp:Label id="PageLocationPickerMsg" runat="server" />
<asp:RadioButton id="BttnFirst" runat="server" />
<asp:RadioButton id="BttnLast" runat="server" />
<asp:RadioButton id="BttnChoose" runat="server" />
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
</form>
</body>
</html>
