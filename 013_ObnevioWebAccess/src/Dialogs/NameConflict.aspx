<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NameConflict" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<table><tr id="NewVersionRow" runat="server"></tr></table>
<asp:RadioButton id="RadioNewVersion" runat="server" />
<asp:RadioButton id="RadioNewDocument" runat="server" />
<table><tr id="OverwriteRow" runat="server"></tr></table>
<asp:RadioButton id="RadioOverwrite" runat="server" />
</form>
</body>
</html>
