<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.ExportAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="ExportSection" runat="server"></div>
<div id="ExportTitle" runat="server"></div>
<div id="OptionExportSection" runat="server"></div>
<div id="PageSelectionSection" runat="server"></div>
<input type="radio" id="Quantity1" name="Quantity" runat="server" />
<input type="radio" id="Quantity2" name="Quantity" runat="server" />
<input type="text" id="PageRange" runat="server" />
<asp:CustomValidator id="PageRangeValidator" runat="server" OnServerValidate="PageRangeValidate" />
<div id="ImageSection" runat="server"></div>
<input type="radio" id="ImageSelect" name="ExportType" value="0" runat="server" />
<asp:DropDownList id="HowImageExport" runat="server" />
<input type="password" id="pdfpassword" runat="server" />
<div id="WatermarkSection" runat="server"></div>
<asp:DropDownList id="SelectWatermark" runat="server" />
<div id="TextSection" runat="server"></div>
<input type="radio" id="TextSelect" name="ExportType" value="2" runat="server" />
<div id="ElectronicSection" runat="server"></div>
<input type="radio" id="ElectronicSelect" name="ExportType" value="4" runat="server" />
<div id="ElectFileDescription" runat="server"></div>
<div id="ExportReasonSection" runat="server"></div>
<asp:DropDownList id="SelectExportReason" runat="server" />
<textarea id="CommentTB" runat="server"></textarea>
<asp:Button id="DownloadFile" runat="server" OnClick="Download_Click" />
<div id="ConfirmSection" runat="server"></div>
<div id="PDFExceededMessage" runat="server"></div>
<asp:Button id="ConfirmDownload" runat="server" />
<asp:Button id="DenyDownload" runat="server" />
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
