<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ValidatingBriefcase" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="StatusMsg" runat="server" />
<div id="StatusLine2" runat="server"></div>
<asp:Label id="StatusMsg2" runat="server" />
<asp:Literal id="literalRenderedGrid" runat="server" />
</form>
</body>
</html>
