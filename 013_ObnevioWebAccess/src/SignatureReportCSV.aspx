<%@ Page Language="C#" Inherits="Obnevio.WebAccess.SignatureReportCSV" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
