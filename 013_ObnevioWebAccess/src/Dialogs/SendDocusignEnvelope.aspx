<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SendDocusignEnvelope" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="OuterPanel" runat="server"></div>
<div id="AddDocumentErrorDivParent" runat="server"></div>
<div id="AddDocumentErrorDiv" runat="server"></div>
<asp:Panel id="DocumentsDiv" runat="server" />
<asp:DropDownList id="DSTemplateList" runat="server" />
<input type="text" id="TextBoxSubject" runat="server" />
<textarea id="TextArea1" runat="server"></textarea>
<asp:Literal id="UserNameList" runat="server" />
<asp:Literal id="EmailList" runat="server" />
</form>
</body>
</html>
