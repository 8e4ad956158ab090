<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.AnnotationProperties" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<%-- Each label and input sits in the row or cell the page shows or hides for the annotation's type. --%>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="AppearanceTab" runat="server">
<table>
<tr><td id="FillColorLabelCell" runat="server"><div id="FillColorLabel" runat="server"><%= StringTable.GetString("FILL_COLOR") %></div></td>
<td id="LineColorLabelCell" runat="server"><div id="LineColorLabel" runat="server"><%= StringTable.GetString("LINE_COLOR") %></div></td></tr>
<tr><td id="FillColorInputCell" runat="server"><input type="hidden" id="FillColorInput" runat="server" /></td>
<td id="LineColorInputCell" runat="server"><input type="hidden" id="LineColorInput" runat="server" /></td></tr>
</table>
<table>
<tr id="LinePropsLabelRow" runat="server"><td><div id="ThicknessLabel" runat="server"><%= StringTable.GetString("THICKNESS") %></div></td>
<td id="StyleLabelCell" runat="server"><div id="StyleLabel" runat="server"><%= StringTable.GetString("STYLE") %></div></td></tr>
<tr id="LinePropsInputRow" runat="server"><td><input type="text" id="ThicknessInput" runat="server" /></td>
<td id="StyleValueCell" runat="server"><select id="LineStyleSelect" runat="server"></select></td></tr>
<tr id="OpacityLabelRow" runat="server"><td><div id="OpacityLabel" runat="server"><%= StringTable.GetString("OPACITY") %></div></td>
<td><div id="TextSizeLabel" runat="server"><%= StringTable.GetString("TEXT_SIZE") %></div></td></tr>
<tr id="OpacityInputRow" runat="server"><td><input type="text" id="OpacityInput" runat="server" /></td>
<td><input type="text" id="TextSizeInput" runat="server" /></td></tr>
<tr id="RotationLabelRow" runat="server"><td><div id="RotationLabel" runat="server"><%= StringTable.GetString("ROTATION") %></div></td></tr>
<tr id="RotationInputRow" runat="server"><td><input type="text" id="RotationInput" runat="server" /></td></tr>
<tr id="DirectionLabelRow" runat="server"><td><div id="DirectionLabel" runat="server"><%= StringTable.GetString("DIRECTION") %></div></td></tr>
<tr id="DirectionInputRow" runat="server"><td><asp:DropDownList id="DirectionInput" runat="server" /></td></tr>
<tr id="ShapeLabelRow" runat="server"><td><div id="ShapeLabel" runat="server"><%= StringTable.GetString("SHAPE") %></div></td></tr>
<tr id="ShapeInputRow" runat="server"><td><select id="ShapeSelect" runat="server"></select></td></tr>
<tr id="ArrowLabelRow" runat="server"><td><div id="EndArrowLabel" runat="server"><%= StringTable.GetString("ARROW") %></div></td>
<td><div id="BeginArrowLabel" runat="server"><%= StringTable.GetString("ARROW") %></div></td></tr>
<tr id="ArrowInputRow" runat="server"><td><select id="EndArrowSelect" runat="server"></select></td>
<td><select id="BeginArrowSelect" runat="server"></select></td></tr>
<tr id="SaveDefaultRow" runat="server"><td><input type="checkbox" id="SaveDefault" runat="server" /></td></tr>
</table>
</div>
<div id="MetadataTab" runat="server">
<div><input type="text" id="CreatorInput" runat="server" /></div>
<div id="CreatedInputSection" runat="server"><input type="text" id="CreatedInput" runat="server" /></div>
<div id="ModifiedInputSection" runat="server"><input type="text" id="ModifiedInput" runat="server" /></div>
<div id="FileNameInputSection" runat="server"><input type="text" id="FileNameInput" runat="server" /></div>
<div id="FileTypeInputSection" runat="server"><input type="text" id="FileTypeInput" runat="server" /></div>
<div><textarea id="CommentsInput" runat="server"></textarea></div>
<div><input type="checkbox" id="PrivateCheck" runat="server" /></div>
<div><input type="checkbox" id="ProtectedCheck" runat="server" /></div>
</div>
<div id="TextTab" runat="server"><textarea id="TextInput" runat="server"></textarea></div>
<div id="HistoryTab" runat="server">
<div><input type="checkbox" id="KeepHistoryCheck" runat="server" /></div>
<wa:StickyNoteHistoryControl id="SNHistoryGrid" runat="server" />
<div id="HistoryTextSection" runat="server"><textarea id="HistoryText" runat="server"></textarea></div>
</div>
<div id="AccessTab" runat="server">
<wa:AnnotationAccessListControl id="AnnotataionAccessListCtrl" runat="server" />
<asp:HiddenField id="AnnotationAccessList" runat="server" />
<asp:HiddenField id="AnnotationAccessListChanged" runat="server" />
</div>
</form>
</body>
</html>
