<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CreateStampDialog2" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="StampName" runat="server" />
<asp:RadioButton id="StampPublicType" runat="server" />
<asp:RadioButton id="StampPrivateType" runat="server" />
<asp:RadioButton id="ImportStampRadio" runat="server" />
<input type="hidden" id="CurrentImageToken" runat="server" />
<asp:RadioButton id="CreateStampRadio" runat="server" />
<asp:TextBox id="StampText" runat="server" />
<asp:TextBox id="TextSize" runat="server" />
<asp:DropDownList id="FontDD" runat="server" />
<asp:CheckBox id="cbBold" runat="server" />
<asp:CheckBox id="cbItalics" runat="server" />
<asp:CheckBox id="cbUnderline" runat="server" />
<asp:CheckBox id="cbStrikeThrough" runat="server" />
<asp:TextBox id="BorderWidth" runat="server" />
<asp:TextBox id="HorizontalPadding" runat="server" />
<asp:TextBox id="VerticalPadding" runat="server" />
<asp:Literal id="errorLiteral" runat="server" />
</form>
</body>
</html>
