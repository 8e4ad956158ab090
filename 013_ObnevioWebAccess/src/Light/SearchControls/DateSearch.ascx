<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.DateSearch" %>
<asp:RadioButton id="AnytimeButton" runat="server" />
<asp:RadioButton id="RelativeDateButton" runat="server" />
<input type="text" id="IntervalCountInput" runat="server" />
<select id="IntervalSizeSelect" runat="server"></select>
<asp:RadioButton id="AbsoluteDateButton" runat="server" />
<input type="text" id="StartDateInput" runat="server" />
<input type="text" id="EndDateInput" runat="server" />
