<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.PagePickerCtrl" %>
<asp:Panel id="PagePickerContainer" runat="server" />
<asp:RadioButton id="RadioAll" runat="server" />
<asp:RadioButton id="RadioPages" runat="server" />
<asp:TextBox id="PageRange" runat="server" />
<asp:Label id="Label1" runat="server" />
