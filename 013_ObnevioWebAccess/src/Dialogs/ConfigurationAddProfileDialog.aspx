<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ConfigurationAddProfileDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager id="ScriptManager" runat="server" />
<table id="UserInfoTable" runat="server"></table>
<input type="text" id="ProfileName" runat="server" />
<table><tr id="ConnectionTypeDropDown" runat="server"></tr></table>
<asp:DropDownList id="DropDownList1" runat="server" />
<table><tr id="userNameRow" runat="server"></tr></table>
<input type="text" id="Name" runat="server" />
<table><tr id="passwordRow" runat="server"></tr></table>
<input type="password" id="Password" runat="server" />
<div id="ErrorMessage" runat="server"></div>
</form>
</body>
</html>
