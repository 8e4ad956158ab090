<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.BriefcasePasswordPrompt" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="InvalidPasswordPrompt" runat="server"></div>
<div id="PasswordLabel" runat="server"></div>
<input type="password" id="PasswordBox" runat="server" />
</form>
</body>
</html>
