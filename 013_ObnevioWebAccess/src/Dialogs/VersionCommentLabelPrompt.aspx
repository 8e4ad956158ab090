<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionCommentLabelPrompt" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="IconAndName" runat="server"></div>
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<asp:CheckBox id="ChkApplyToAll" runat="server" />
</form>
</body>
</html>
