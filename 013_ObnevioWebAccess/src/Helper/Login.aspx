<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Helper.Login" %>
<html>
<head runat="server"><title id="TitleMessage" runat="server"></title></head>
<body>
<form id="form1" runat="server">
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
<div id="SecurityDiv" runat="server"></div>
<asp:RadioButton id="PublicModeButton" runat="server" />
<asp:RadioButton id="PrivateModeButton" runat="server" />
<button id="LoginButton" runat="server" OnServerClick="LoginButton_ServerClick"></button>
<input type="hidden" id="HashInput" runat="server" />
</form>
</body>
</html>
