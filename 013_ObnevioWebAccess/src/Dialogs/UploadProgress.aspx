<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.UploadProgress" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:ProgressBar id="progressBar" runat="server" />
<uc:ProgressBar id="progressBar2" runat="server" />
</form>
</body>
</html>
