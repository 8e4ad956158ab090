<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RBRestorePage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="BeforeFirstPage" runat="server" />
<asp:RadioButton id="AfterLastPage" runat="server" />
<asp:RadioButton id="AfterPage" runat="server" />
<asp:TextBox id="AfterPageTextBox" runat="server" />
<asp:RadioButton id="OriginalLocation" runat="server" />
</form>
</body>
</html>
