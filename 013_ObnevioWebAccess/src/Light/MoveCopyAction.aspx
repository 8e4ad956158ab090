<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.MoveCopyAction" %>
<%@ Register TagPrefix="uc" TagName="EntrySelector" Src="~/Light/EntrySelector.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"><title id="TitlePage" runat="server"></title></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="MoveCopySection" runat="server"></div>
<div id="MoveCopyTitle" runat="server"></div>
<div id="SectionHasRights" runat="server"></div>
<div id="DescriptionCanDo" runat="server"></div>
<div id="ListedItemsToMoveCopy" runat="server"></div>
<div id="SectionNoRights" runat="server"></div>
<div id="NoRightsToMove" runat="server"></div>
<div id="ListedItemsNotMove" runat="server"></div>
<div id="SectionLocked" runat="server"></div>
<div id="ListedItemsLocked" runat="server"></div>
<div id="SectionRecordSeries" runat="server"></div>
<div id="ListedItemsRecordSeries" runat="server"></div>
<div id="SelectFolderDescription" runat="server"></div>
<uc:EntrySelector id="LocationSelector" runat="server" />
<div id="LetsCopySection" runat="server"></div>
<asp:CheckBox id="LetsCopy" runat="server" />
<div id="LabelLetsCopy" runat="server"></div>
<asp:Button id="MoveCopyItems" runat="server" OnClick="MoveCopy_Click" />
<div id="MessageDiv" runat="server"></div>
<a id="ReturnLink" runat="server"><%= Server.HtmlEncode(Obnevio.WebAccess.Resources.StringTable.GetString("RETURN")) %></a>
</form>
</body>
</html>
