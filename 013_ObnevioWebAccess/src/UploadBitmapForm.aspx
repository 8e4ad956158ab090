<%@ Page Language="C#" Inherits="Obnevio.WebAccess.UploadBitmapForm" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:FileUpload id="TheFileUpload" runat="server" />
<asp:Button id="BttnHiddenUpload" runat="server" OnClick="BttnUpload_Click" />
<img id="Spinner" runat="server" />
<div id="PreviewDiv" runat="server"></div>
<div id="MessageDiv" runat="server"></div>
<img id="PreviewImg" runat="server" />
<asp:TextBox id="Dummy1" runat="server" />
<input type="hidden" id="CurrentImageToken" runat="server" />
<input type="hidden" id="UploadHandlerInput" runat="server" />
</form>
</body>
</html>
