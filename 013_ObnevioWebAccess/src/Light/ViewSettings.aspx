<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ViewSettings" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<select id="NumEntriesSelect" runat="server"></select>
<select id="NumThumbsSelect" runat="server"></select>
<asp:CheckBox id="LatestVersionsCheck" runat="server" />
<asp:RadioButton id="ColorByTemplateButton" runat="server" />
<asp:RadioButton id="ColorByVolumeButton" runat="server" />
<asp:CheckBox id="UseDocIconsCheck" runat="server" />
<asp:Button id="SaveChangesButton" runat="server" OnClick="SaveChangesButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
