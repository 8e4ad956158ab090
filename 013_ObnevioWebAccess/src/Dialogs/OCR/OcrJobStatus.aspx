<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OCR.OcrJobStatus" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="NormalRenderDiv" runat="server"></div>
<div id="StatusDiv" runat="server"></div>
<div id="WebAdminLinkDiv" runat="server"></div>
<a id="WebAdminLink" runat="server"></a>
<div id="NoJobsRenderDiv" runat="server"></div>
<div id="NoJobsIcon" runat="server"></div>
<div id="NoJobsStatus" runat="server"></div>
</form>
</body>
</html>
