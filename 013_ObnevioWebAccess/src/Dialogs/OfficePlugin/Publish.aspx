<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OfficePlugin.Publish" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<a id="DownloadButton" runat="server"></a>
<asp:Label id="lblDownloadLabel" runat="server" />
<asp:Literal id="UpgradePrompt" runat="server" />
<a id="linkOfficeExport" runat="server"></a>
</form>
</body>
</html>
