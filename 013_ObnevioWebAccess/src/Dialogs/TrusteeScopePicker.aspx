<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.TrusteeScopePicker" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="TextBoxSearch" runat="server" />
<asp:Button id="BttnSearch" runat="server" />
<asp:CheckBox id="cbIncludeLFUsers" runat="server" />
<asp:CheckBox id="cbIncludeLFGroups" runat="server" />
<asp:CheckBox id="cbIncludeUsers" runat="server" />
<asp:CheckBox id="cbIncludeGroups" runat="server" />
<asp:DropDownList id="DDSearchDomain" runat="server" />
<wacommon:TrusteeListControl id="trusteePicker" runat="server" />
<wacommon:ScopePicker id="scopePicker" runat="server" />
</form>
</body>
</html>
