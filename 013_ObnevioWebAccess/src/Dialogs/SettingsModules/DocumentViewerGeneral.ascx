<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.DocumentViewerGeneral" %>
<select id="ZoomTo" runat="server"></select>
<select id="ChangingPages" runat="server"></select>
<asp:CheckBox id="LinkNewAnnButton" runat="server" />
<asp:DropDownList id="DefaultAnnProtection" runat="server" />
