<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ChooseDigSigReportType" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButtonList id="ListingMode" runat="server" />
<asp:DropDownList id="DDList" runat="server" />
</form>
</body>
</html>
