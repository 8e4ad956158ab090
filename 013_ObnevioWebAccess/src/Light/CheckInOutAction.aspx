<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.CheckInOutAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="CheckInOutTitle" runat="server"></div>
<div id="CheckOutSection" runat="server"></div>
<asp:Button id="Checkout" runat="server" OnClick="CheckOut_Click" />
<div id="CheckInSection" runat="server"></div>
<input type="file" id="UploadCheckIn" runat="server" />
<asp:Button id="CheckIn" runat="server" OnClick="CheckIn_Click" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
