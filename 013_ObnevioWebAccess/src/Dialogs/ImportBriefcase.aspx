<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.ImportBriefcase" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="InputNameTextBox" runat="server" />
<asp:TextBox id="TextBoxFolder" runat="server" />
<asp:Button id="Browse" runat="server" />
<asp:DropDownList id="DropDownVolume" runat="server" />
<asp:CheckBox id="cbMergeWithConflictedFolder" runat="server" />
<asp:Label id="LabelStatus" runat="server" />
<uc:ProgressBar id="pb1" runat="server" />
</form>
</body>
</html>
