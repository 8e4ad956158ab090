<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.DatePickerModules.DatePicker" %>
<asp:TextBox id="DateTextBox" runat="server" />
<asp:HiddenField id="HiddenYear" runat="server" />
<asp:HiddenField id="HiddenMonth" runat="server" />
<asp:HiddenField id="HiddenDay" runat="server" />
