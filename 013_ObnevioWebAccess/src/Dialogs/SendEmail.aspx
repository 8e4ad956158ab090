<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SendEmail" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="OuterPanel" runat="server"></div>
<input type="text" id="TextBoxSubject" runat="server" />
<table><tr id="AttachmentRow" runat="server"></tr></table>
<asp:Panel id="AttachmentPanel" runat="server" />
<asp:Panel id="attachDiv" runat="server" />
<asp:Panel id="zipDiv" runat="server" />
<div id="TextAreaDiv" runat="server"></div>
<textarea id="TextArea1" runat="server"></textarea>
<div id="MaxCharsWarning" runat="server"></div>
</form>
</body>
</html>
