<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.FolderListing" %>
<%@ Register TagPrefix="uc" TagName="ActionsBar" Src="~/Light/ActionsBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<input type="text" id="JumpInput" runat="server" />
<asp:Button id="JumpButton" runat="server" OnClick="JumpButton_Click" />
<asp:Panel id="ListingPanel" runat="server" />
<a id="FirstLink" runat="server"></a>
<a id="PreviousLink" runat="server"></a>
<div id="SummaryText" runat="server"></div>
<a id="NextLink" runat="server"></a>
<a id="LastLink" runat="server"></a>
<uc:ActionsBar id="ActionsBar" runat="server" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
