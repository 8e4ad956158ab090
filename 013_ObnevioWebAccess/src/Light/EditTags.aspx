<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EditTags" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<div id="TagsList" runat="server"></div>
<asp:Button id="SaveButton" runat="server" OnClick="SaveButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
