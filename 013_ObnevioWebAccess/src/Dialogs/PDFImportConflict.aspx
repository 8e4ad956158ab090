<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.PDFImportConflict" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Literal id="m_message" runat="server" />
<asp:RadioButtonList id="m_options" runat="server" />
</form>
</body>
</html>
