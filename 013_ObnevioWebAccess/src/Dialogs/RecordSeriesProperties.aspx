<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordSeriesProperties" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="CodeTextBox" runat="server" />
<asp:TextBox id="NameTextBox" runat="server" />
<asp:TextBox id="DescriptionTextBox" runat="server" />
<asp:CheckBox id="PermanentCheckBox" runat="server" />
<asp:DropDownList id="CutoffInstructionDropDown" runat="server" />
<input type="text" id="CutoffType" runat="server" />
<input type="text" id="CutoffCycle" runat="server" />
<input type="text" id="CutoffInterval" runat="server" />
<input type="text" id="DocumentRelationship" runat="server" />
<input type="text" id="LinkedDocAction" runat="server" />
<input type="text" id="Location" runat="server" />
<asp:DropDownList id="RetentionScheduleDropDown" runat="server" />
<input type="text" id="FinalDispositionType" runat="server" />
<input type="text" id="RetainFor" runat="server" />
<input type="text" id="FinalDispositionLocation" runat="server" />
<input type="text" id="KeepMetadata" runat="server" />
<input type="text" id="AltRetentionEvent" runat="server" />
<input type="text" id="AltRetentionSchedule" runat="server" />
<asp:CheckBox id="VitalCheckBox" runat="server" />
<asp:RadioButton id="ReviewCycleRadio" runat="server" />
<asp:DropDownList id="ReviewCycleDropDown" runat="server" />
<asp:RadioButton id="ReviewIntervalRadio" runat="server" />
<input type="text" id="ReviewIntervalValue" runat="server" />
<asp:DropDownList id="ReviewIntervalUnit" runat="server" />
<asp:TextBox id="DispositionAuthorityTextBox" runat="server" />
<asp:CheckBox id="PropagateCheckBox" runat="server" />
</form>
</body>
</html>
