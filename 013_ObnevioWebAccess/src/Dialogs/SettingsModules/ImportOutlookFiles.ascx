<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ImportOutlookFiles" %>
<asp:Label id="AttachmentsLabel" runat="server" />
<asp:DropDownList id="AttachmentsDropDown" runat="server" />
<asp:CheckBox id="ApplyFieldsToAttachments" runat="server" />
<asp:CheckBox id="FileDistributionList" runat="server" />
<asp:Label id="TemplateLabel" runat="server" />
<asp:DropDownList id="TemplatesDropDown" runat="server" />
<asp:CheckBox id="MakeSelectedTemplateDefault" runat="server" />
<asp:HiddenField id="FieldMappings" runat="server" />
