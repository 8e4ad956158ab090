<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionInfo" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Table id="Table1" runat="server" />
<asp:Label id="LblDocument" runat="server" />
<asp:Label id="LblDocumentValue" runat="server" />
<asp:Label id="LblLocation" runat="server" />
<asp:Label id="LblLocationValue" runat="server" />
<asp:Label id="LblVersionNum" runat="server" />
<asp:Label id="LblVersionNumValue" runat="server" />
<asp:Label id="LblCreationDate" runat="server" />
<asp:Label id="LblCreationDateValue" runat="server" />
<asp:Label id="LblModifiedDate" runat="server" />
<asp:Label id="LblModifiedDateValue" runat="server" />
<asp:Label id="LblCreatedBy" runat="server" />
<asp:Label id="LblCreatedByValue" runat="server" />
<asp:Label id="LblComments" runat="server" />
</form>
</body>
</html>
