<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TrusteePicker" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="LblSearch" runat="server"></div>
<asp:TextBox id="TextBoxSearch" runat="server" />
<asp:Button id="BttnSearch" runat="server" />
<asp:CheckBox id="cbIncludeLFUsers" runat="server" />
<asp:CheckBox id="cbIncludeLFGroups" runat="server" />
<asp:CheckBox id="cbIncludeUsers" runat="server" />
<asp:CheckBox id="cbIncludeGroups" runat="server" />
<div id="LblSearchDomain" runat="server"></div>
<asp:DropDownList id="DDSearchDomain" runat="server" />
<wacommon:TrusteeListControl id="trusteePicker" runat="server" />
</form>
</body>
</html>
