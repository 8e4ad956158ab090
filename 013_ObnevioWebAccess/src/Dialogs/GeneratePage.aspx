<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.GeneratePage" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="HeaderLbl" runat="server" />
<uc:ProgressBar id="progressBar" runat="server" />
<asp:Label id="StatusLbl" runat="server" />
<asp:Label id="StatusMessage" runat="server" />
</form>
</body>
</html>
