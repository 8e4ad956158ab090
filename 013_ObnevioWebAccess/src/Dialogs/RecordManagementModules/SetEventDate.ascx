<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.SetEventDate" %>
<div id="eventsDescriptionDiv" runat="server"></div>
<asp:Button id="bttnSetEventDate" runat="server" />
<asp:Button id="bttnUnsetEventDate" runat="server" />
<asp:Label id="FinalEventDateLbl" runat="server" />
<asp:TextBox id="FinalEventDateTB" runat="server" />
<asp:Button id="ProjectFromEventsButton" runat="server" />
<asp:Literal id="EventDateData" runat="server" />
