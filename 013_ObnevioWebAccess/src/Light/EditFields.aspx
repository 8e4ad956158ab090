<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.EditFields" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/Light/footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="LightHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="LocationSpan" runat="server"></div>
<div id="AllFieldInputsDiv" runat="server">
<asp:DropDownList id="TemplateList" runat="server" />
<asp:Button id="ChangeTemplateButton" runat="server" OnClick="ChangeTemplateButton_Click" />
<div id="FieldInputs" runat="server"></div>
<div id="SuppFieldInputs" runat="server"></div>
<asp:Button id="ChooseFieldsButton" runat="server" OnClick="ChooseFieldsButton_Click" />
</div>
<div id="ChooseFieldsDiv" runat="server"></div>
<asp:Button id="ConfirmFieldsButton" runat="server" OnClick="ConfirmFieldsButton_Click" />
<asp:Button id="CancelFieldsButton" runat="server" OnClick="CancelFieldsButton_Click" />
<asp:Button id="SaveButton" runat="server" OnClick="SaveButton_Click" />
<uc:Footer id="Footer" runat="server" />
</form>
</body>
</html>
