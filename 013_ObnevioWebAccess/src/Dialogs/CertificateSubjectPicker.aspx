<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CertificateSubjectPicker" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="LblSearch" runat="server"></div>
<asp:ListBox id="CertificateListBox" runat="server" />
</form>
</body>
</html>
