<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.AccessRightsPage" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<img id="EntryIcon" runat="server" />
<div id="tbEntryPath" runat="server"></div>
<asp:TextBox id="tbEntryPathTextBox" runat="server" />
<wa:AccessRightsControl id="AccRghtCtrl1" runat="server" />
<wa:AccessControlEntryControl id="AccRghtEntryCtrl1" runat="server" />
<asp:CheckBox id="InheritRights" runat="server" />
<asp:TextBox id="UsernameTB" runat="server" />
<asp:Button id="ChooseBttn" runat="server" />
<div id="RightsTableContainer" runat="server"></div>
</form>
</body>
</html>
