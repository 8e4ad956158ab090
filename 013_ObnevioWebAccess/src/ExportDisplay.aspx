<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ExportDisplay" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblMsg" runat="server" />
<asp:Label id="statusMsg" runat="server" />
<div id="throbber" runat="server"></div>
</form>
</body>
</html>
