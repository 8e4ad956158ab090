<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.EntryPicker" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:ImageButton id="myUpButton" runat="server" />
<wa:EntryListingControl id="myELC" runat="server" />
</form>
</body>
</html>
