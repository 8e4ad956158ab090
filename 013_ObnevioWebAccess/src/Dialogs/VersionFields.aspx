<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionFields" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<wameta:FieldControl id="FieldsControl" runat="server" />
</form>
</body>
</html>
