<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ImageView" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<asp:Panel id="NoImagePanel" runat="server" />
<asp:Panel id="ImagePanel" runat="server" />
<asp:Button id="TopFlushLeftButton" runat="server" OnClick="TopFlushLeftButton_Click" />
<asp:Button id="TopLeftButton" runat="server" OnClick="TopLeftButton_Click" />
<asp:Button id="MoveUpButton" runat="server" OnClick="MoveUpButton_Click" />
<asp:Button id="TopRightButton" runat="server" OnClick="TopRightButton_Click" />
<asp:Button id="TopFlushRightButton" runat="server" OnClick="TopFlushRightButton_Click" />
<img id="TileImg" runat="server" />
<asp:Button id="BottomFlushLeftButton" runat="server" OnClick="BottomFlushLeftButton_Click" />
<asp:Button id="BottomLeftButton" runat="server" OnClick="BottomLeftButton_Click" />
<asp:Button id="MoveDownButton" runat="server" OnClick="MoveDownButton_Click" />
<asp:Button id="BottomRightButton" runat="server" OnClick="BottomRightButton_Click" />
<asp:Button id="BottomFlushRightButton" runat="server" OnClick="BottomFlushRightButton_Click" />
<a id="ZoomInLink" runat="server"></a>
<a id="ZoomOutLink" runat="server"></a>
<asp:DropDownList id="ZoomList" runat="server" />
<asp:Button id="ChangeZoomButton" runat="server" OnClick="ChangeZoomButton_Click" />
<input type="text" id="TopInput" runat="server" />
<input type="text" id="LeftInput" runat="server" />
<asp:Button id="ChangePositionButton" runat="server" OnClick="ChangePositionButton_Click" />
<a id="PreviousLink" runat="server"></a>
<input type="text" id="PageInput" runat="server" />
<div id="PageNumSpan" runat="server"></div>
<asp:Button id="ChangePageButton" runat="server" OnClick="ChangePageButton_Click" />
<a id="NextLink" runat="server"></a>
<a id="ViewPagesLink" runat="server"></a>
<a id="ViewTextLink" runat="server"></a>
<a id="ViewMetadataLink" runat="server"></a>
<a id="ViewThumbnailsLink" runat="server"></a>
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
