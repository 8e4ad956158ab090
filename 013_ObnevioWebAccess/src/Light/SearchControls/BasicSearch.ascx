<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.BasicSearch" %>
<input type="text" id="BasicInput" runat="server" />
<asp:CheckBox id="TextCheck" runat="server" />
<asp:CheckBox id="NamesCheck" runat="server" />
<asp:CheckBox id="FieldsCheck" runat="server" />
<asp:CheckBox id="AnnotationsCheck" runat="server" />
