<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Destroy" %>
<asp:Literal id="DestoryCtrlMsg" runat="server" />
<asp:Button id="bttnDestroy" runat="server" />
