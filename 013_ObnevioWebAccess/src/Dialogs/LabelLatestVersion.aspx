<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.LabelLatestVersion" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<input type="hidden" id="BoolOverrideLabel" runat="server" />
</form>
</body>
</html>
