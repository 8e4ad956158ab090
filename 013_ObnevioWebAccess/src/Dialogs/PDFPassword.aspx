<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.PDFPassword" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Literal id="prompt" runat="server" />
<input type="password" id="PasswordBox" runat="server" />
<asp:Label id="warningMsg" runat="server" />
<input type="button" id="SubmitButton" runat="server" OnServerClick="SubmitButton_ServerClick" />
</form>
</body>
</html>
