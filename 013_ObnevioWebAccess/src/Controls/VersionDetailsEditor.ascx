<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Controls.VersionDetailsEditor" %>
<table><tr id="CommentRow" runat="server"></tr></table>
<div id="CommentPrompt" runat="server"></div>
<asp:TextBox id="CommentTextBox" runat="server" />
<table><tr id="CommentErrorRow" runat="server"></tr></table>
<table><tr><td id="CommentErrorMsg" runat="server"></td></tr></table>
<table><tr id="LabelRow" runat="server"></tr></table>
<div id="LabelsPrompt" runat="server"></div>
<input type="text" id="LabelsTextBox" runat="server" />
<input type="hidden" id="IsLabelPlaceholder" runat="server" />
<table><tr id="LabelErrorRow" runat="server"></tr></table>
<table><tr><td id="LabelErrorMsg" runat="server"></td></tr></table>
