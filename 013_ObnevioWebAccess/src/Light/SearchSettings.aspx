<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.SearchSettings" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<asp:CheckBox id="ShowContextCheck" runat="server" />
<asp:CheckBox id="IncludeShortcutsCheck" runat="server" />
<asp:CheckBox id="OnlyLatestVersionCheck" runat="server" />
<asp:CheckBox id="SearchTextCheck" runat="server" />
<asp:CheckBox id="SearchNameCheck" runat="server" />
<asp:CheckBox id="SearchFieldCheck" runat="server" />
<asp:CheckBox id="SearchAnnotationCheck" runat="server" />
<asp:Panel id="QuickSearchesSelection" runat="server" />
<asp:CheckBox id="PartialMatchesCheck" runat="server" />
<asp:DropDownList id="SearchCollationDD" runat="server" />
<asp:CheckBox id="FuzzyCheck" runat="server" />
<asp:RadioButton id="PercentButton" runat="server" />
<input type="text" id="FuzzyPercent" runat="server" />
<asp:RadioButton id="LettersButton" runat="server" />
<input type="text" id="FuzzyLetters" runat="server" />
<asp:Button id="SaveChangesButton" runat="server" OnClick="SaveChangesButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
