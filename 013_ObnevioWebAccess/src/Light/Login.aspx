<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.Login" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="Message" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<asp:Panel id="LoginSection" runat="server" />
<asp:Panel id="ProfileSection" runat="server" />
<asp:DropDownList id="ProfileList" runat="server" />
<asp:Button id="ProfileLoginButton" runat="server" OnClick="ProfileLoginButton_Click" />
<asp:Panel id="SelectRepositorySection" runat="server" />
<asp:DropDownList id="RepositoryList" runat="server" />
<asp:Panel id="RepositoryNameSection" runat="server" />
<asp:RadioButton id="AutoLoginButton" runat="server" />
<asp:RadioButton id="WinAuthButton" runat="server" />
<asp:RadioButton id="LFAuthButton" runat="server" />
<input type="text" id="UsernameInput" runat="server" />
<input type="password" id="PasswordInput" runat="server" />
<asp:Panel id="SecuritySection" runat="server" />
<asp:RadioButton id="PublicModeButton" runat="server" />
<asp:RadioButton id="PrivateModeButton" runat="server" />
<asp:Button id="LoginButton" runat="server" OnClick="LoginButton_Click" />
<asp:Panel id="ChangePasswordSection" runat="server" />
<div id="UserNameSpan" runat="server"></div>
<input type="password" id="OldPasswordInput" runat="server" />
<input type="password" id="NewPasswordInput" runat="server" />
<input type="password" id="ConfirmPasswordInput" runat="server" />
<asp:Button id="ChangePasswordButton" runat="server" OnClick="ChangePasswordButton_Click" />
<asp:Button id="ChangeLaterButton" runat="server" OnClick="ChangeLaterButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
