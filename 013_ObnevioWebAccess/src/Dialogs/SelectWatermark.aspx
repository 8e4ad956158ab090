<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SelectWatermark" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Literal id="SingleEntry" runat="server" />
<asp:DropDownList id="DocumentDropDown" runat="server" />
<wa:WatermarksControl2 id="WatermarksCtrl" runat="server" />
<asp:CheckBox id="ApplyToAllCB" runat="server" />
</form>
</body>
</html>
