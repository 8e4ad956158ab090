<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.Search" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<%@ Register TagPrefix="uc" TagName="BasicSearch" Src="~/Light/SearchControls/BasicSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="DateSearch" Src="~/Light/SearchControls/DateSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="EfileSearch" Src="~/Light/SearchControls/EfileSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="EntryTypeSearch" Src="~/Light/SearchControls/EntryTypeSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="NameSearch" Src="~/Light/SearchControls/NameSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="TagSearch" Src="~/Light/SearchControls/TagSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="TemplateSearch" Src="~/Light/SearchControls/TemplateSearch.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<uc:BasicSearch id="BasicSearch" runat="server" />
<uc:DateSearch id="DateSearch" runat="server" />
<uc:TemplateSearch id="TemplateSearch" runat="server" />
<uc:EfileSearch id="EfileSearch" runat="server" />
<uc:NameSearch id="NameSearch" runat="server" />
<uc:TagSearch id="TagSearch" runat="server" />
<uc:EntryTypeSearch id="EntryTypeSearch" runat="server" />
<asp:CheckBox id="SaveSearchCheck" runat="server" />
<input type="text" id="SaveSearchNameInput" runat="server" />
<asp:Button id="RunSearchButton" runat="server" OnClick="RunSearchButton_Click" />
<asp:Button id="ShowQueryButton" runat="server" OnClick="ShowQueryButton_Click" />
<asp:Button id="ResetButton" runat="server" OnClick="ResetButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
