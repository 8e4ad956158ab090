<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.MemorySettings" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<input type="text" id="MemorySizeInput" runat="server" />
<asp:Button id="SaveChangesButton" runat="server" OnClick="SaveChangesButton_Click" />
<asp:Button id="ClearButton" runat="server" OnClick="ClearButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
