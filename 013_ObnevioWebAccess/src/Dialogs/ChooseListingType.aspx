<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ChooseListingType" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButtonList id="ListingMode" runat="server" />
</form>
</body>
</html>
