<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ResettingDialog" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<h1><%= Server.HtmlEncode(StringTable.GetString("RESETTING")) %></h1>
<div><%= Server.HtmlEncode(StringTable.GetString("RESETTING_CONFIRMATION_DESCRIPTION")) %></div>
<div><%= Server.HtmlEncode(StringTable.GetString("RESETTING_CONFIRMATION_NOTE")) %></div>
</form>
</body>
</html>
