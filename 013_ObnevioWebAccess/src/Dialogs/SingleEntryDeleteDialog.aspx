<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.DeleteDialogWithAuditReason" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblDeleteMessage" runat="server" />
<uc:ProgressBar id="progressBar" runat="server" />
</form>
</body>
</html>
