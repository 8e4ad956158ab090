<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ElectronicFileCheckIn" %>
<%@ Register TagPrefix="uc" TagName="VersionDetailsEditor" Src="~/Controls/VersionDetailsEditor.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<asp:Panel id="LFStatusDiv" runat="server" />
<asp:Label id="LblLFFilePath" runat="server" />
<div id="IconAndName" runat="server"></div>
<div id="EDocCheckinPanel" runat="server"></div>
<asp:Panel id="CheckinTypeDiv" runat="server" />
<asp:Label id="ChangePrompt" runat="server" />
<asp:RadioButtonList id="CheckinType" runat="server" />
<asp:Label id="ErrorLabel" runat="server" />
<div id="LFDocCheckinPanel" runat="server"></div>
<asp:Label id="LblHint" runat="server" />
<uc:VersionDetailsEditor id="VersionDetailsEditor" runat="server" />
<asp:CheckBox id="ChkApplyToAll" runat="server" />
<asp:Button id="VersionButton" runat="server" />
<input type="hidden" id="BoolOverrideLabel" runat="server" />
<div id="NewNamePanel" runat="server"></div>
<asp:Label id="NewNameLabel" runat="server" />
<asp:TextBox id="NewNameTextBox" runat="server" />
<div id="LinkCommentPanel" runat="server"></div>
<asp:Label id="LinkCommentLabelText" runat="server" />
<asp:TextBox id="LinkCommentTextArea" runat="server" />
<asp:Button id="LinkCommentOK" runat="server" />
<div id="ProgressBarDiv" runat="server"></div>
<asp:Label id="ImportProgressLabel" runat="server" />
<div id="ErrorMessagePanel" runat="server"></div>
<asp:Label id="ErrorMessage" runat="server" />
<div id="SuccessPanel" runat="server"></div>
<asp:Label id="SuccessMessage" runat="server" />
<asp:Button id="OKButton" runat="server" OnClick="OKButton_Click" />
<asp:HiddenField id="CheckInMode" runat="server" />
</form>
</body>
</html>
