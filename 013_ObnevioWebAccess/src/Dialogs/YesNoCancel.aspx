<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.YesNoCancel" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="DESCRIPTION" runat="server"></div>
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
</form>
</body>
</html>
