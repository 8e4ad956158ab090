<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EmailAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="EmailSection" runat="server"></div>
<div id="EmailTitle" runat="server"></div>
<div id="ItemsToBeEmailed" runat="server"></div>
<input type="text" id="hfTo" runat="server" />
<input type="text" id="hfSubject" runat="server" />
<textarea id="TextArea1" runat="server"></textarea>
<div id="profileRow" runat="server"></div>
<asp:DropDownList id="ProfileDropDown" runat="server" />
<input type="radio" id="SendURL" name="SendType" runat="server" />
<div id="ExportSendTypes" runat="server"></div>
<input type="radio" id="SendFiles" name="SendType" runat="server" />
<asp:DropDownList id="ImageFormatSelect" runat="server" />
<div id="WatermarkSection" runat="server"></div>
<asp:DropDownList id="SelectWatermark" runat="server" />
<input type="checkbox" id="SendZip" runat="server" />
<input type="password" id="TBPassword" runat="server" />
<asp:Button id="SendEmail" runat="server" OnClick="SendEmail_Click" />
<div id="MessageDiv" runat="server"></div>
<div id="ConfirmSection" runat="server"></div>
<div id="PDFExceededMessage" runat="server"></div>
<asp:Button id="ConfirmDownload" runat="server" />
<asp:Button id="DenyDownload" runat="server" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
