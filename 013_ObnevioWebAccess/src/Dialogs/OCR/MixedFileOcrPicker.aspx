<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.OCR.MixedFileOcrPicker" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<input type="radio" id="AllImages" runat="server" />
<input type="radio" id="AllImageWithoutText" runat="server" />
<input type="radio" id="UsePageRange" runat="server" />
<input type="text" id="PageRange" runat="server" />
<input type="radio" id="FromEfile" runat="server" />
<input type="radio" id="FromImage" runat="server" />
<input type="radio" id="IgnoreBoth" runat="server" />
</form>
</body>
</html>
