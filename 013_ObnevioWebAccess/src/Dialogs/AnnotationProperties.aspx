<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.AnnotationProperties" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="AppearanceTab" runat="server"></div>
<table><tr><td id="FillColorLabelCell" runat="server"></td></tr></table>
<div id="FillColorLabel" runat="server"></div>
<table><tr><td id="LineColorLabelCell" runat="server"></td></tr></table>
<div id="LineColorLabel" runat="server"></div>
<table><tr><td id="FillColorInputCell" runat="server"></td></tr></table>
<input type="hidden" id="FillColorInput" runat="server" />
<table><tr><td id="LineColorInputCell" runat="server"></td></tr></table>
<input type="hidden" id="LineColorInput" runat="server" />
<table><tr id="LinePropsLabelRow" runat="server"></tr></table>
<div id="ThicknessLabel" runat="server"></div>
<table><tr><td id="StyleLabelCell" runat="server"></td></tr></table>
<div id="StyleLabel" runat="server"></div>
<table><tr id="LinePropsInputRow" runat="server"></tr></table>
<input type="text" id="ThicknessInput" runat="server" />
<table><tr><td id="StyleValueCell" runat="server"></td></tr></table>
<select id="LineStyleSelect" runat="server"></select>
<table><tr id="OpacityLabelRow" runat="server"></tr></table>
<div id="OpacityLabel" runat="server"></div>
<div id="TextSizeLabel" runat="server"></div>
<table><tr id="OpacityInputRow" runat="server"></tr></table>
<input type="text" id="OpacityInput" runat="server" />
<input type="text" id="TextSizeInput" runat="server" />
<table><tr id="RotationLabelRow" runat="server"></tr></table>
<div id="RotationLabel" runat="server"></div>
<table><tr id="RotationInputRow" runat="server"></tr></table>
<input type="text" id="RotationInput" runat="server" />
<table><tr id="DirectionLabelRow" runat="server"></tr></table>
<div id="DirectionLabel" runat="server"></div>
<table><tr id="DirectionInputRow" runat="server"></tr></table>
<asp:DropDownList id="DirectionInput" runat="server" />
<table><tr id="ShapeLabelRow" runat="server"></tr></table>
<div id="ShapeLabel" runat="server"></div>
<table><tr id="ShapeInputRow" runat="server"></tr></table>
<select id="ShapeSelect" runat="server"></select>
<table><tr id="ArrowLabelRow" runat="server"></tr></table>
<div id="EndArrowLabel" runat="server"></div>
<div id="BeginArrowLabel" runat="server"></div>
<table><tr id="ArrowInputRow" runat="server"></tr></table>
<select id="EndArrowSelect" runat="server"></select>
<select id="BeginArrowSelect" runat="server"></select>
<table><tr id="SaveDefaultRow" runat="server"></tr></table>
<input type="checkbox" id="SaveDefault" runat="server" />
<div id="MetadataTab" runat="server"></div>
<input type="text" id="CreatorInput" runat="server" />
<div id="CreatedInputSection" runat="server"></div>
<input type="text" id="CreatedInput" runat="server" />
<div id="ModifiedInputSection" runat="server"></div>
<input type="text" id="ModifiedInput" runat="server" />
<div id="FileNameInputSection" runat="server"></div>
<input type="text" id="FileNameInput" runat="server" />
<div id="FileTypeInputSection" runat="server"></div>
<input type="text" id="FileTypeInput" runat="server" />
<textarea id="CommentsInput" runat="server"></textarea>
<input type="checkbox" id="PrivateCheck" runat="server" />
<input type="checkbox" id="ProtectedCheck" runat="server" />
<div id="TextTab" runat="server"></div>
<textarea id="TextInput" runat="server"></textarea>
<div id="HistoryTab" runat="server"></div>
<input type="checkbox" id="KeepHistoryCheck" runat="server" />
<wa:StickyNoteHistoryControl id="SNHistoryGrid" runat="server" />
<div id="HistoryTextSection" runat="server"></div>
<textarea id="HistoryText" runat="server"></textarea>
<div id="AccessTab" runat="server"></div>
<wa:AnnotationAccessListControl id="AnnotataionAccessListCtrl" runat="server" />
<asp:HiddenField id="AnnotationAccessList" runat="server" />
<asp:HiddenField id="AnnotationAccessListChanged" runat="server" />
</form>
</body>
</html>
