<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.EntryRecycledItems" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<wa:EntryListingControl id="myELC" runat="server" />
</form>
</body>
</html>
