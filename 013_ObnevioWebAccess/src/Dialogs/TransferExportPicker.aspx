<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TransferExportPicker" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblLocation" runat="server" />
<asp:DropDownList id="ddLocations" runat="server" OnSelectedIndexChanged="ddSelectedIndexChange" />
<asp:Label id="lblInstructions" runat="server" />
<asp:TextBox id="tbInstruction" runat="server" />
<asp:Label id="lblDuration" runat="server" />
<asp:TextBox id="tbDuration" runat="server" />
<asp:HiddenField id="dispositionType" runat="server" />
<asp:HiddenField id="hasChanged" runat="server" />
</form>
</body>
</html>
