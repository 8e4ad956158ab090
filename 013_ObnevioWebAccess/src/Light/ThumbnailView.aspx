<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ThumbnailView" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="MessageDiv" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<input type="text" id="PageNumInput" runat="server" />
<asp:Button id="JumpButton" runat="server" OnClick="JumpButton_Click" />
<div id="SummaryText" runat="server"></div>
<a id="PreviousLink" runat="server"></a>
<asp:Panel id="ThumbsPanel" runat="server" />
<a id="NextLink" runat="server"></a>
<asp:Button id="RemoveButton" runat="server" OnClick="RemoveButton_Click" />
<asp:Panel id="MovePagesSection" runat="server" />
<input type="text" id="MovePageInput" runat="server" />
<div id="LastPageHint" runat="server"></div>
<asp:CheckBox id="CopyCheck" runat="server" />
<asp:Button id="MoveButton" runat="server" OnClick="MoveButton_Click" />
<a id="ViewPagesLink" runat="server"></a>
<a id="ViewMetadataLink" runat="server"></a>
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
