<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.AltRetention" %>
<asp:Literal id="AltRetentionMsg" runat="server" />
<asp:Label id="LblAltRetentionEvent" runat="server" />
<asp:TextBox id="tbAltRetentionEvent" runat="server" />
<asp:Label id="LblAltEventDate" runat="server" />
<asp:TextBox id="tbAltEventDateTB" runat="server" />
<asp:Button id="bttnSetEvent" runat="server" />
<asp:Button id="bttnUnsetEvent" runat="server" />
