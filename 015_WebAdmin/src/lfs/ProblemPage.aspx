<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ProblemPage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<span id="MainMessage" runat="server"></span>
<span id="Solution1" runat="server"></span>
<span id="RAVersion" runat="server"></span>
<span id="WAVersion" runat="server"></span>
</form>
</body>
</html>
