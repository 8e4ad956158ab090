<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TextExtract" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="HeaderLbl" runat="server" />
<uc:ProgressBar id="progressBar" runat="server" />
<asp:Label id="StatusLbl" runat="server" />
<asp:Label id="StatusMessage" runat="server" />
</form>
</body>
</html>
