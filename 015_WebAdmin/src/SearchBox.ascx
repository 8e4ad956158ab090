<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.SearchBox" %>
<div id="SearchControl" runat="server"></div>
<input type="text" id="input" runat="server" />
<span id="ClearSearchSpan" runat="server"></span>
<span id="SearchButton" runat="server"></span>
