<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.WatermarksSettings" %>
<asp:DropDownList id="OptionalWatermarksList" runat="server" />
<button id="BttnNew" runat="server"></button>
<button id="BttnDelete" runat="server"></button>
<button id="BttnAdd" runat="server"></button>
<button id="BttnCancelAdd" runat="server"></button>
<input type="text" id="WatermarkTextInput" runat="server" />
<asp:DropDownList id="HorizontalDD" runat="server" />
<asp:DropDownList id="VerticalDD" runat="server" />
<input type="text" id="RotationInput" runat="server" />
<input type="text" id="PercentInput" runat="server" />
<asp:CheckBox id="ApplyOnExportCB" runat="server" />
<asp:Literal id="InitialValues" runat="server" />
