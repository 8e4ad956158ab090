<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.RegionalSettings" %>
<asp:DropDownList id="TimeZoneList" runat="server" />
<div id="CalendarSelectionDiv" runat="server"></div>
<asp:RadioButton id="UseHijriButton" runat="server" />
<asp:RadioButton id="UseGregorianButton" runat="server" />
