<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OCR.NoImageToOcr" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
