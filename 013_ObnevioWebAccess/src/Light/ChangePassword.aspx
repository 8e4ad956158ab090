<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ChangePassword" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="MessageDiv" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<div id="PasswordForm" runat="server"></div>
<input type="password" id="OldPasswordInput" runat="server" />
<input type="password" id="NewPasswordInput" runat="server" />
<input type="password" id="ConfirmPasswordInput" runat="server" />
<asp:Button id="SaveChangesButton" runat="server" OnClick="SaveChangesButton_Click" />
<div id="EmptyPasswordConfirm" runat="server"></div>
<asp:Button id="ConfirmEmptyPassword" runat="server" OnClick="ConfirmEmptyPassword_Click" />
<asp:Button id="CancelEmptyPassword" runat="server" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
