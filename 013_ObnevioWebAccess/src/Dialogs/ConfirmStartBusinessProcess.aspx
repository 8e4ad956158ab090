<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ConfirmStartBusinessProcess" %>
<html>
<head id="Head1" runat="server"><link id="Link1" runat="server" /></head>
<body>
<form id="form1" runat="server">
<asp:CheckBox id="DoNotDisplayAgain" runat="server" />
</form>
</body>
</html>
