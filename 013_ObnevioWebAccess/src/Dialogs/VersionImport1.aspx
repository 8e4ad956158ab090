<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.VersionImport1" %>
<%@ Register TagPrefix="uc" TagName="ProgressBar" Src="~/ProgressBar.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:CheckBox id="CheckBoxInclude" runat="server" />
<asp:FileUpload id="FileUpload1" runat="server" />
<asp:Button id="BttnHiddenUpload" runat="server" OnClick="BttnUpload_Click" />
<asp:Label id="LblMessage" runat="server" />
<asp:Label id="LblType" runat="server" />
<asp:LinkButton id="LinkRemove" runat="server" />
<asp:Image id="StatusImage" runat="server" />
<asp:Label id="LblToken" runat="server" />
<asp:Label id="LblFileName" runat="server" />
<asp:Label id="LabelStatus" runat="server" />
<asp:Label id="LabelStatusMsg" runat="server" />
<uc:ProgressBar id="pb1" runat="server" />
<asp:TextBox id="Dummy1" runat="server" />
</form>
</body>
</html>
