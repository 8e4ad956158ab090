<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Login" %>
<html>
<head runat="server"><title id="TitleMessage" runat="server"></title></head>
<body>
<form id="form1" runat="server">
<div id="OuterHTMLTag" runat="server"></div>
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<div id="Message" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<table id="LoginTable" runat="server"></table>
<table><tr id="SelectRepoSection" runat="server"></tr></table>
<div id="RepositoryLabel" runat="server"></div>
<select id="SelectedRepo" runat="server"></select>
<div id="UserNameLabel" runat="server"></div>
<input type="text" id="UserNameBox" runat="server" />
<div id="PasswordLabel" runat="server"></div>
<input type="password" id="PasswordBox" runat="server" />
<div id="WinAuthRow" runat="server"></div>
<input type="checkbox" id="UseWindowsCheck" runat="server" />
<div id="AutoRunRow" runat="server"></div>
<input type="checkbox" id="UseAutoLogin" runat="server" />
<div id="ProfilesRow" runat="server"></div>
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
<div id="LanguageDiv" runat="server"></div>
<div id="LanguageSummary" runat="server"></div>
<select id="LanguageDropDown" runat="server"></select>
<button id="LoginButton" runat="server" OnServerClick="LoginButton_ServerClick"></button>
<button id="ChangePasswordButton" runat="server" OnServerClick="ChangePasswordButton_ServerClick"></button>
<button id="ChangeLaterButton" runat="server" OnServerClick="ChangeLaterButton_ServerClick"></button>
<input type="hidden" id="HashInput" runat="server" />
<div id="LicensePrompt" runat="server"></div>
</form>
</body>
</html>
