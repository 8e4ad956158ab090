<%@ Page Language="C#" Inherits="Obnevio.WebAccess.LoginDialog" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<div id="Message" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<table id="LoginTable" runat="server"></table>
<div id="UserNameLabel" runat="server"></div>
<input type="text" id="UserNameBox" runat="server" />
<div id="PasswordLabel" runat="server"></div>
<input type="password" id="PasswordBox" runat="server" />
<table><tr id="WinAuthRow" runat="server"></tr></table>
<input type="checkbox" id="UseWindowsCheck" runat="server" />
<table><tr id="AutoRunRow" runat="server"></tr></table>
<input type="checkbox" id="UseAutoLogin" runat="server" />
<table><tr id="ProfilesRow" runat="server"></tr></table>
<input type="checkbox" id="UseCustomProfileLogin" runat="server" />
<asp:DropDownList id="UseCustomProfileSelect" runat="server" />
<asp:HiddenField id="SelectedProfile" runat="server" />
<div id="SecurityDiv" runat="server"></div>
<asp:RadioButton id="PublicModeButton" runat="server" />
<asp:RadioButton id="PrivateModeButton" runat="server" />
<table id="PasswordTable" runat="server"></table>
<div id="UserNameDiv" runat="server"></div>
<input type="password" id="OldPasswordBox" runat="server" />
<input type="password" id="NewPasswordBox" runat="server" />
<input type="password" id="ConfirmPasswordBox" runat="server" />
<input type="button" id="SubmitButton" runat="server" OnServerClick="SubmitButton_ServerClick" />
</form>
</body>
</html>
