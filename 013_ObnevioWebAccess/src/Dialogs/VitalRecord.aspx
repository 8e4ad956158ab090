<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VitalRecord" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/Dialogs/DatePickerModules/DatePicker.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ReviewType" runat="server"></div>
<div id="ReviewDescription" runat="server"></div>
<div id="ErrorMessage" runat="server"></div>
<img id="SomeReviewCheck" runat="server" />
<asp:CheckBox id="ReviewCheck" runat="server" />
<div id="ReviewCheckLabel" runat="server"></div>
<div id="ReviewDateLabel" runat="server"></div>
<uc:DatePicker id="ReviewDatePicker" runat="server" />
<input type="hidden" id="ChangesMade" runat="server" />
<asp:Button id="SubmitButton" runat="server" OnClick="SubmitButton_Click" />
</form>
</body>
</html>
