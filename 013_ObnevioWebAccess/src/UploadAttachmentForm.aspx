<%@ Page Language="C#" Inherits="Obnevio.WebAccess.UploadAttachmentForm" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:FileUpload id="TheFileUpload" runat="server" />
<asp:Button id="BttnHiddenUpload" runat="server" OnClick="BttnUpload_Click" />
<div id="PreviewDiv" runat="server"></div>
<div id="MessageDiv" runat="server"></div>
<asp:TextBox id="Dummy1" runat="server" />
<input type="hidden" id="CurrentFileToken" runat="server" />
<input type="hidden" id="CurrentFileName" runat="server" />
<input type="hidden" id="CurrentFileMime" runat="server" />
<input type="hidden" id="UploadHandlerInput" runat="server" />
</form>
</body>
</html>
