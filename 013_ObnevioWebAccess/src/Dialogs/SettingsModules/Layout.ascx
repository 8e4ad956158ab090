<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.Layout" %>
<asp:CheckBox id="ShowFields" runat="server" />
<asp:CheckBox id="ShowTags" runat="server" />
<asp:CheckBox id="ShowLinks" runat="server" />
<asp:CheckBox id="ShowLinkedGroups" runat="server" />
<asp:CheckBox id="ShowVersions" runat="server" />
<asp:CheckBox id="ShowDigSigs" runat="server" />
