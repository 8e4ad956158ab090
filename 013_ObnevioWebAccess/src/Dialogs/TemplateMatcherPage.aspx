<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TemplateMatcherPage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:CheckBox id="ignoreAll" runat="server" />
</form>
</body>
</html>
