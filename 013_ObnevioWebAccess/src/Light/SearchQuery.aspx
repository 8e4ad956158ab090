<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.SearchQuery" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="MessageDiv" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<textarea id="QueryInput" runat="server"></textarea>
<asp:CheckBox id="SaveSearchCheck" runat="server" />
<input type="text" id="SaveSearchNameInput" runat="server" />
<asp:Button id="RunSearchButton" runat="server" OnClick="RunSearchButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
