<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OCR.OcrSubmitConfirm" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="successMessage" runat="server"></div>
<div id="failMessage" runat="server"></div>
</form>
</body>
</html>
