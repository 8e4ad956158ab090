<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ViewSignatures" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Button id="bttnSign" runat="server" />
<asp:Button id="bttnValidateLatest" runat="server" />
<asp:Button id="bttnValidate" runat="server" />
<asp:Button id="bttnRemove" runat="server" />
<asp:CheckBox id="chkSelectAll" runat="server" />
<asp:Button id="bttnRemoveAct" runat="server" />
<asp:Button id="bttnCancel" runat="server" />
<asp:Label id="headerLbl" runat="server" />
<asp:Literal id="literalRenderedGrid" runat="server" />
</form>
</body>
</html>
