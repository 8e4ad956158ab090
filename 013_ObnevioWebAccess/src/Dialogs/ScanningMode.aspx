<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ScanningMode" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:RadioButton id="BasicModeBtn" runat="server" />
<asp:RadioButton id="StandardModeBtn" runat="server" />
<asp:CheckBox id="cbDoNotDisplayAgain" runat="server" />
<div id="UpgradeDownload" runat="server"></div>
<a id="UpgradeDownloadButton" runat="server"></a>
<div id="UpgradeDownloadMetroMode" runat="server"></div>
<a id="UpgradeDownloadMetroModeButton" runat="server"></a>
<div id="LanguagePackDownload" runat="server"></div>
<a id="DownloadLPButton" runat="server"></a>
<asp:HiddenField id="CultureInfo" runat="server" />
<asp:HiddenField id="SharingKey" runat="server" />
<asp:Literal id="uxData" runat="server" />
<asp:Literal id="ErrorLabel" runat="server" />
</form>
</body>
</html>
