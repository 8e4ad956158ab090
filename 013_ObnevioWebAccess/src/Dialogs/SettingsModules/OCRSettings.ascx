<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.OCRSettings" %>
<asp:DropDownList id="LanguageList" runat="server" />
<asp:DropDownList id="OcrOptimizationList" runat="server" />
<asp:CheckBox id="DecolumnizeCheck" runat="server" />
<asp:CheckBox id="ImageEnhancementCheck" runat="server" />
<asp:Panel id="ImageEnhancementPanel" runat="server" />
<asp:CheckBox id="DeskewImageCheck" runat="server" />
<asp:CheckBox id="DespeckleImageCheck" runat="server" />
<asp:DropDownList id="SpeckleSizeList" runat="server" />
<asp:CheckBox id="RotateImageCheck" runat="server" />
<asp:RadioButton id="ImageRotationAuto" runat="server" />
<asp:RadioButton id="ImageRotationAmount" runat="server" />
<asp:DropDownList id="ImageRotationAmountList" runat="server" />
<asp:CheckBox id="LineRemovalHorizontalCheck" runat="server" />
<asp:CheckBox id="LineRemovalVerticalCheck" runat="server" />
