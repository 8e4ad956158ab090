<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.FrozenStatus" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<img id="SomeFrozenCheck" runat="server" />
<asp:CheckBox id="FrozenCheck" runat="server" />
<div id="FreezeReasonLabel" runat="server"></div>
<textarea id="FreezeReason" runat="server"></textarea>
<div id="AppliedFreezesLabel" runat="server"></div>
<input type="hidden" id="ChangesMade" runat="server" />
<asp:Button id="SubmitButton" runat="server" OnClick="SubmitButton_Click" />
</form>
</body>
</html>
