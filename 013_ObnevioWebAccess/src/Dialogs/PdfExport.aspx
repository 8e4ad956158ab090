<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.PdfExport" %>
<%@ Register TagPrefix="uc" TagName="PdfExportControl" Src="~/PdfExportForm/PdfExportControl.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:PdfExportControl id="PdfForm" runat="server" />
</form>
</body>
</html>
