<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersioningDetails" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ModifiedBySpan" runat="server"></div>
<div id="ModifiedTimeSpan" runat="server"></div>
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<a id="ChangesSpan" runat="server"></a>
<input type="hidden" id="SignaturesList" runat="server" />
<div id="SignaturesSpan" runat="server"></div>
<input type="hidden" id="BoolOverrideLabel" runat="server" />
</form>
</body>
</html>
