<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ImportAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="SectionImport" runat="server"></div>
<div id="ImportTitle" runat="server"></div>
<upload:InputFile id="NewFile" runat="server" />
<asp:DropDownList id="DropDownVolume" runat="server" />
<asp:Button id="Import" runat="server" OnClick="Import_Click" />
<a id="ReturnLink" runat="server"></a>
</form>
</body>
</html>
