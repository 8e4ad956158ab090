<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.NewVersionOnClose" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="DoNotCreateVersion" runat="server" />
<asp:RadioButton id="CreateVersion" runat="server" />
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<input type="hidden" id="BoolOverrideLabel" runat="server" />
<asp:Button id="SubmitButton" runat="server" />
</form>
</body>
</html>
