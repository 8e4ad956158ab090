<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ClipboardWaitPage" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:ProgressBar id="progressBar" runat="server" />
</form>
</body>
</html>
