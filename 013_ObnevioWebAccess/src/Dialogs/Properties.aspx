<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Properties" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<img id="EntryIcon" runat="server" />
<div id="tbEntryPath" runat="server"></div>
<asp:TextBox id="tbEntryPathTextBox" runat="server" />
<div id="CreateDate" runat="server"></div>
<input type="button" id="DocumentRecordPropertiesBtn" runat="server" />
<input type="button" id="SeriesPropertiesBtn" runat="server" />
<input type="button" id="RecordPropertiesBtn" runat="server" />
<div id="ModifiedDate" runat="server"></div>
<div id="Creater" runat="server"></div>
<asp:TextBox id="EntryOwner" runat="server" />
<table><tr id="EntryIDRow" runat="server"></tr></table>
<div id="EntryIDSpan" runat="server"></div>
<div id="RelateTemplate" runat="server"></div>
<div id="FieldsNum" runat="server"></div>
<div id="TagsNum" runat="server"></div>
<div id="VersClassSection" runat="server"></div>
<asp:DropDownList id="VersClassSelect" runat="server" />
<div id="ParentClassLevel" runat="server"></div>
<div id="EntryName" runat="server"></div>
<div id="Document" runat="server"></div>
<div id="PageNum" runat="server"></div>
<div id="Indexed" runat="server"></div>
<div id="VolumeName" runat="server"></div>
<div id="Filesize" runat="server"></div>
<div id="Ext" runat="server"></div>
<div id="MType" runat="server"></div>
<div id="Filepath" runat="server"></div>
<div id="CheckoutName" runat="server"></div>
<a id="CheckOutDetailsButton" runat="server"></a>
<div id="Folder" runat="server"></div>
<div id="ChildF" runat="server"></div>
<div id="ChildD" runat="server"></div>
<div id="ImageNum" runat="server"></div>
<div id="TextNum" runat="server"></div>
<div id="ElecNum" runat="server"></div>
<select id="VolumeList" runat="server"></select>
<table><tr id="FilterExpRow1" runat="server"></tr></table>
<asp:TextBox id="FilterExp" runat="server" />
<table><tr id="FilterExpRow2" runat="server"></tr></table>
<asp:CheckBox id="InheritFilter" runat="server" />
<table><tr id="AutoVersionRow" runat="server"></tr></table>
<asp:CheckBox id="AutoVersion" runat="server" />
<div id="PageInfo" runat="server"></div>
<asp:Label id="NoPagesMessage" runat="server" />
<wa:SimplePagerControl id="MyPager" runat="server" />
<div id="PageInfoTableContainer" runat="server"></div>
<div id="TotalImageSize" runat="server"></div>
<div id="TotalTextSize" runat="server"></div>
<div id="trusteename" runat="server"></div>
<div id="RightsTableContainer" runat="server"></div>
</form>
</body>
</html>
