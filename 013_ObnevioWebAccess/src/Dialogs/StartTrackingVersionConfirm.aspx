<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.StartTrackingVersionConfirm" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="divOpenDoc" runat="server"></div>
<asp:CheckBox id="OepnDocumentForEdit" runat="server" />
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
</form>
</body>
</html>
