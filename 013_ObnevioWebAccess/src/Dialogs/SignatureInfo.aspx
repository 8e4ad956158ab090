<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SignatureInfo" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form2" runat="server">
<asp:Image id="ValidateImage" runat="server" />
<asp:Label id="ValidateMsg" runat="server" />
<asp:Label id="ValidationTime" runat="server" />
<asp:Label id="CounterSignMessage" runat="server" />
<asp:Label id="SignedByUser" runat="server" />
<asp:Button id="PreviousSigInfo" runat="server" />
<asp:Button id="NextSigInfo" runat="server" />
<asp:Label id="SignedDateTime" runat="server" />
<asp:Label id="SigningImage" runat="server" />
<asp:Label id="Reason" runat="server" />
<asp:Label id="SignedVersion" runat="server" />
<asp:Label id="Countersigns" runat="server" />
<asp:Label id="CountersignedBy" runat="server" />
<asp:Label id="IssuedToOrganization" runat="server" />
<asp:Label id="IssuedByOrganization" runat="server" />
<asp:Label id="IssuedOn" runat="server" />
<asp:Label id="ExpiresOn" runat="server" />
<asp:Label id="ProtocolName" runat="server" />
<asp:Label id="KeySize" runat="server" />
<asp:Label id="Fingerprint" runat="server" />
</form>
</body>
</html>
