<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Close" %>
<asp:Button id="bttnCloseFolder" runat="server" />
<asp:Button id="bttnReopen" runat="server" />
