<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Annotations.UploadStampForm" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="StampNameTB" runat="server" />
<asp:RadioButton id="RadioPublic" runat="server" />
<asp:RadioButton id="RadioPersonal" runat="server" />
<asp:FileUpload id="TheFileUpload" runat="server" />
<asp:Button id="BttnHiddenUpload" runat="server" OnClick="BttnUpload_Click" />
<img id="Spinner" runat="server" />
<div id="MessageDiv" runat="server"></div>
<div id="PreviewDiv" runat="server"></div>
<img id="PreviewImg" runat="server" />
<asp:TextBox id="Dummy1" runat="server" />
<input type="hidden" id="CurrentImageToken" runat="server" />
<input type="hidden" id="UploadHandlerInput" runat="server" />
<input type="hidden" id="CurrentImageName" runat="server" />
</form>
</body>
</html>
