<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CustomizeQuickSearch" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="StartListNames" runat="server" />
<input type="hidden" id="StartListData" runat="server" />
<input type="hidden" id="StartListGuid" runat="server" />
</form>
</body>
</html>
