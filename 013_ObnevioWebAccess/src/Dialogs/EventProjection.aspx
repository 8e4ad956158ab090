<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.EventProjection" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<asp:Button id="bttnSetEventDate" runat="server" />
<asp:Button id="bttnUnsetEventDate" runat="server" />
</form>
</body>
</html>
