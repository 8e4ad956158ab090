<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SaveSearch" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="newitem" runat="server" />
<asp:RadioButton id="replaceitem" runat="server" />
<input type="hidden" id="StartList" runat="server" />
</form>
</body>
</html>
