<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.EmailBasket" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="mainForm" runat="server"></div>
<wa:EmailBasketCtrl id="emailBasketCtrl" runat="server" />
<asp:RadioButton id="linksRadio" GroupName="AttachmentType" runat="server" />
<asp:RadioButton id="filesRadio" GroupName="AttachmentType" runat="server" />
<asp:RadioButton id="zipRadio" GroupName="AttachmentType" runat="server" />
<table><tr id="profileRow" runat="server"></tr></table>
<select id="ProfileDropDown" runat="server"></select>
<select id="ImageFormatSelect" runat="server"></select>
<asp:CheckBox id="CBPassword" runat="server" />
<asp:TextBox id="TBPassword" runat="server" />
<asp:TextBox id="TBPassword2" runat="server" />
<asp:RadioButton id="DoUseOutlook" GroupName="MailClient" runat="server" />
<asp:RadioButton id="DoNotUseOutlook" GroupName="MailClient" runat="server" />
<div id="MailSettingsWarningMessageSection" runat="server"></div>
<asp:Label id="MailSettingsWarningMessage" runat="server" />
<asp:Label id="msgLbl" runat="server" />
<asp:Button id="SubmitButton" runat="server" />
<asp:Button id="SendButton" runat="server" />
<asp:HiddenField id="hfTo" runat="server" />
<asp:HiddenField id="hfSubject" runat="server" />
<asp:HiddenField id="hfMessage" runat="server" />
<asp:HiddenField id="hfWatermarkChoice" runat="server" />
<asp:HiddenField id="CurAuditReason" runat="server" />
<asp:HiddenField id="CurAuditComment" runat="server" />
<asp:HiddenField id="hfProfileName" runat="server" />
</form>
</body>
</html>
