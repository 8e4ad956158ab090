<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewVersion" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="LblHint" runat="server" />
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<asp:CheckBox id="ChkApplyToAll" runat="server" />
<input type="hidden" id="BoolOverrideLabel" runat="server" />
<asp:Button id="SubmitButton" runat="server" />
</form>
</body>
</html>
