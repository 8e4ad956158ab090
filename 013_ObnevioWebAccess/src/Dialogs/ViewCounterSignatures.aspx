<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ViewCounterSignatures" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Button id="bttnValidate" runat="server" />
<asp:Label id="headerLbl" runat="server" />
<asp:Literal id="literalRenderedGrid" runat="server" />
</form>
</body>
</html>
