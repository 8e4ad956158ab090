<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionChangesSummary" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="DisplayHeader" runat="server"></div>
<img id="DocIcon" runat="server" />
<div id="DocName" runat="server"></div>
<div id="HeaderText" runat="server"></div>
<div id="ReportDiv" runat="server"></div>
<div id="EdocDiv" runat="server"></div>
<div id="PageDiv" runat="server"></div>
<div id="TextDiv" runat="server"></div>
<div id="AnnDiv" runat="server"></div>
<div id="MetaDiv" runat="server"></div>
</form>
</body>
</html>
