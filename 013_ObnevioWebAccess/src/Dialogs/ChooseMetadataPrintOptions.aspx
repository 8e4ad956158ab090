<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ChooseMetadataPrintOptions" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="checkbox" id="entryProperties" runat="server" />
<input type="checkbox" id="documentProperties" runat="server" />
<input type="checkbox" id="security" runat="server" />
<input type="checkbox" id="tags" runat="server" />
<input type="checkbox" id="links" runat="server" />
<input type="checkbox" id="fields" runat="server" />
</form>
</body>
</html>
