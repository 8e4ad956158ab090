<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.EntrySelector" %>
<asp:RadioButton id="ListedEntriesButton" runat="server" />
<select id="EntriesList" runat="server"></select>
<asp:RadioButton id="PathButton" runat="server" />
<input type="text" id="PathInput" runat="server" />
<asp:RadioButton id="IDButton" runat="server" />
<input type="text" id="IDInput" runat="server" />
