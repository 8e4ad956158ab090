<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ChooseListingSeparator" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:DropDownList id="DDList" runat="server" />
</form>
</body>
</html>
