<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.DigSig.Install" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblDownloadLabel" runat="server" />
<a id="DownloadMSI" runat="server"></a>
<asp:Label id="UpgradeMessage" runat="server" />
</form>
</body>
</html>
