<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.LinkPicker" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:ImageButton id="myUpButton" runat="server" />
<wa:EntryListingControl id="myELC" runat="server" />
<asp:Literal id="SelectLinkLabel" runat="server" />
<asp:DropDownList id="SelectLinkDropDown" runat="server" />
<div id="ReverseLinkSpan" runat="server"></div>
</form>
</body>
</html>
