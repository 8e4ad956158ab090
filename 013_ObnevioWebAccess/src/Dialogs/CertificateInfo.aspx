<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CertificateInfo" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form2" runat="server">
<div id="InvalidMessageDiv" runat="server"></div>
<asp:Label id="lblErrMsg" runat="server" />
<div id="CertificateData" runat="server"></div>
<asp:Literal id="IssuedToOrganization" runat="server" />
<asp:Literal id="SubjectInformation" runat="server" />
<asp:Literal id="IssuedByOrganization" runat="server" />
<asp:Literal id="IssuedOn" runat="server" />
<asp:Literal id="ExpiresOn" runat="server" />
<asp:Literal id="ProtocolName" runat="server" />
<asp:Literal id="KeySize" runat="server" />
<asp:Literal id="Fingerprint" runat="server" />
</form>
</body>
</html>
