<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Annotations.StampManager" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<wa:AvailableStampsGrid id="AvailableStampsGrid" runat="server" />
<input type="hidden" id="ColorInput" runat="server" />
<asp:Image id="Image1" runat="server" />
</form>
</body>
</html>
