<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SearchProviderDialog" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Button id="DownloadProvider" runat="server" OnClick="DownloadProviderClicked" />
</form>
</body>
</html>
