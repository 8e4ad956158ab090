<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ExtractText" %>
<asp:RadioButton id="NativeButton" runat="server" />
<asp:RadioButton id="IFilterButton" runat="server" />
<asp:CheckBox id="AutomaticallyExtractCheck" runat="server" />
