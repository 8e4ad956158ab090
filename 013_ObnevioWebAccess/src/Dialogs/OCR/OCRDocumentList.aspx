<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OCR.OCRDocumentList" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<div id="DialogData" runat="server"></div>
<div id="JobID" runat="server"></div>
<div id="StatusMessage" runat="server"></div>
<div id="DocumentListHeader" runat="server"></div>
<div id="DocumentListDiv" runat="server"></div>
<div id="DocumentNameList" runat="server"></div>
</form>
</body>
</html>
