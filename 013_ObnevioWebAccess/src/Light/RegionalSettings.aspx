<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.RegionalSettings" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<asp:DropDownList id="TimeZoneList" runat="server" />
<div id="CalendarSelectionDiv" runat="server">
<asp:RadioButton id="UseHijriButton" GroupName="Calendar" runat="server" />
<asp:RadioButton id="UseGregorianButton" GroupName="Calendar" runat="server" />
</div>
<asp:Button id="SaveChangesButton" runat="server" OnClick="SaveChangesButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
