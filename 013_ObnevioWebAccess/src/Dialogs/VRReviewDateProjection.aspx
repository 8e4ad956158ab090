<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VRReviewDateProjection" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/Dialogs/DatePickerModules/DatePicker.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="ErrorMessage" runat="server"></div>
<uc:DatePicker id="ReviewDatePicker" runat="server" />
</form>
</body>
</html>
