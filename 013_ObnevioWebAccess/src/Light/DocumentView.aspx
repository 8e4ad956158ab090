<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.DocumentView" %>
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
<asp:Panel id="PagerPanel" runat="server" />
<a id="PreviousLink" runat="server"></a>
<input type="text" id="PageInput" runat="server" />
<div id="PageNumSpan" runat="server"></div>
<asp:Button id="ChangePageButton" runat="server" OnClick="ChangePageButton_Click" />
<a id="NextLink" runat="server"></a>
<asp:Panel id="ImagePanel" runat="server" />
<img id="PageImage" runat="server" />
<a id="ImageViewerLink" runat="server"></a>
<asp:DropDownList id="ZoomList" runat="server" />
<asp:Button id="ChangeZoomButton" runat="server" OnClick="ChangeZoomButton_Click" />
<asp:CheckBox id="SaveRotationCheck" runat="server" />
<asp:DropDownList id="RotationList" runat="server" />
<asp:Button id="RotateButton" runat="server" OnClick="RotateButton_Click" />
<asp:Panel id="NoDataPanel" runat="server" />
<asp:Panel id="TextPanel" runat="server" />
<a id="ViewImageLink" runat="server"></a>
<a id="ViewTextLink" runat="server"></a>
<a id="ViewMetadataLink" runat="server"></a>
<a id="ViewThumbnailsLink" runat="server"></a>
<uc:ActionsBar id="ActionsBar" runat="server" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
