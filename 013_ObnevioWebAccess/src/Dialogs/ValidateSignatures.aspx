<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ValidateSignatures" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="DocumentCountersHeader" runat="server" />
<div id="divBttnGenerateReport" runat="server"></div>
<asp:Button id="bttnGenerateReport" runat="server" />
<asp:Label id="lblDocSSelected" runat="server" />
<asp:Label id="lblDocSSelectedCount" runat="server" />
<asp:Label id="lblSignedDocs" runat="server" />
<asp:Label id="lblSignedDocsCount" runat="server" />
<asp:Label id="lblValidSigs" runat="server" />
<asp:Label id="lblValidSigsCount" runat="server" />
<asp:Label id="lblInvalidSigs" runat="server" />
<asp:Label id="lblInvalidSigsCount" runat="server" />
<asp:Label id="lblUnsignedDocs" runat="server" />
<asp:Label id="lblUnsignedDocsCount" runat="server" />
<div id="SignedDocumentGrid" runat="server"></div>
<a id="linkAllSigned" runat="server"></a>
<a id="linkAllValid" runat="server"></a>
<a id="linkInvalid" runat="server"></a>
<div id="SignedDocumentsTableContainer" runat="server"></div>
<wa:ValidateSigsPagerControl id="MyPager" runat="server" />
<wa:ValidateSigsPagerControl id="MyPagerValid" runat="server" />
<wa:ValidateSigsPagerControl id="MyPagerInvalid" runat="server" />
<div id="UnsignedDocumentGrid" runat="server"></div>
<div id="UnsignedDocumentsTableContainer" runat="server"></div>
<wa:ValidateSigsPagerControl id="MyPagerUnsigned" runat="server" />
<asp:Literal id="InfoScript" runat="server" />
</form>
</body>
</html>
