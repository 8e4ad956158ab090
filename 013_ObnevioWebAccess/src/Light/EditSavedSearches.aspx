<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EditSavedSearches" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<select id="SavedSearchList" runat="server"></select>
<input type="text" id="NewNameInput" runat="server" />
<asp:Button id="RenameButton" runat="server" OnClick="RenameButton_Click" />
<asp:Button id="RemoveButton" runat="server" OnClick="RemoveButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
