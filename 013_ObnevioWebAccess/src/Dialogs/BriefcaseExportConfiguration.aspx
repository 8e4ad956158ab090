<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.BriefcaseExportConfiguration" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="BriefcaseNameSection" runat="server"></div>
<asp:TextBox id="BriefcaseName" runat="server" />
<input type="checkbox" id="EncryptCheck" runat="server" />
<asp:TextBox id="PasswordTB1" runat="server" />
<asp:TextBox id="PasswordTB2" runat="server" />
<div id="SigningSection" runat="server"></div>
<input type="checkbox" id="SignBriefcaseCheck" runat="server" />
</form>
</body>
</html>
