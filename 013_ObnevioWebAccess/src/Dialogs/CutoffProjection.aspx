<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CutoffProjection" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/Dialogs/DatePickerModules/DatePicker.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<uc:DatePicker id="CutoffDatePicker" runat="server" />
</form>
</body>
</html>
