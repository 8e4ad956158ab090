<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.BusinessProcess" %>
<%@ Register TagPrefix="uc" TagName="BpHistory" Src="~/Controls/BpHistory.ascx" %>
<html>
<head id="Head1" runat="server"><link id="styleCss" runat="server" /></head>
<body>
<form id="form1" runat="server">
<asp:Image id="EntryIcon1" runat="server" />
<asp:Label id="EntryPathLabel" runat="server" />
<button id="StartBPButton" runat="server"></button>
<asp:Image id="EntryIcon2" runat="server" />
<asp:Label id="EntryPathLabe2" runat="server" />
<uc:BpHistory id="history" runat="server" />
</form>
</body>
</html>
