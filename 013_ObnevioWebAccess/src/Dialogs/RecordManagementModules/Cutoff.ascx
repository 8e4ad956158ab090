<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Cutoff" %>
<asp:Literal id="CutoffCtrlMsg1" runat="server" />
<asp:Literal id="CutoffCtrlMsg2" runat="server" />
<asp:Label id="CutoffElgibilityLbl" runat="server" />
<asp:Label id="CutoffElgibilityDateLbl" runat="server" />
<asp:Button id="bttnPerformCutoff" runat="server" />
<asp:Button id="bttnUncutoff" runat="server" />
<asp:Button id="bttnProjectRetentionFromCutoff" runat="server" />
