<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CheckedOutDocs" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<wa:CheckedOutDocsCtrl id="checkedOutDocsCtrl" runat="server" />
<asp:Button id="checkinDoc" runat="server" />
<asp:Button id="undoCheckout" runat="server" />
<asp:Button id="showDetail" runat="server" />
</form>
</body>
</html>
