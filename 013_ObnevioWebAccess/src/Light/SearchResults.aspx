<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.SearchResults" %>
<%@ Register TagPrefix="uc" TagName="ActionsBar" Src="~/Light/ActionsBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<asp:Panel id="ResultsListingPanel" runat="server" />
<a id="PreviousLink" runat="server"></a>
<div id="SummaryText" runat="server"></div>
<a id="NextLink" runat="server"></a>
<div id="ActionSection" runat="server"></div>
<uc:ActionsBar id="ActionsBar" runat="server" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
