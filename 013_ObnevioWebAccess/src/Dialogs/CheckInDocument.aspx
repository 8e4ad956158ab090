<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CheckInDocument" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Panel id="LFStatusDiv" runat="server" />
<asp:Label id="LblLFFilePath" runat="server" />
<asp:TextBox id="TBLFFilePathValue" runat="server" />
<asp:Panel id="CheckinTypeDiv" runat="server" />
<asp:Label id="ChangePrompt" runat="server" />
<asp:RadioButtonList id="CheckinType" runat="server" />
<asp:Label id="ErrorLabel" runat="server" />
</form>
</body>
</html>
