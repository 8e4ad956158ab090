<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.DropInFile" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Panel id="uploadControl" runat="server" />
<upload:InputFile id="MyUploadCtrl" runat="server" />
<asp:Button id="submitLinkButton" runat="server" />
<div id="inlineProgressBarDiv" runat="server"></div>
<upload:ProgressBar id="ProgressBar1" runat="server" />
<asp:HiddenField id="StatusField" runat="server" />
<asp:HiddenField id="UploadTokenField" runat="server" />
<asp:HiddenField id="FilenameField" runat="server" />
<asp:HiddenField id="ExtensionField" runat="server" />
<asp:HiddenField id="TypeField" runat="server" />
</form>
</body>
</html>
