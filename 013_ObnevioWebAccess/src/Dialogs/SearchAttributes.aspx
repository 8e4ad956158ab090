<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SearchAttributes" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<select id="FilterTypeDropDown" runat="server"></select>
</form>
</body>
</html>
