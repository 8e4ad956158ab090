<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.AddReplaceElecFile" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Panel id="LFStatusDiv" runat="server" />
<asp:Label id="LblLFFilePath" runat="server" />
<asp:TextBox id="TBLFFilePathValue" runat="server" />
</form>
</body>
</html>
