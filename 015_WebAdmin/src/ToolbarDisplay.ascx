<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ToolbarDisplay" %>
<%@ Import Namespace="WebAdminResources.Properties" %>
<% int toolbar = (int)new WebAdmin.QuickRetrieval.SessionCache(Session).GetProfileHelper().ToolbarType; %>
<label for="ToolbarSel"><%: Resources.STR_TOOLBAR_SELECTION %></label>
<select id="ToolbarSel">
<option value="3"<%= toolbar == 3 ? " selected=\"selected\"" : "" %>><%: Resources.STR_ICON_TEXT %></option>
<option value="2"<%= toolbar == 2 ? " selected=\"selected\"" : "" %>><%: Resources.STR_ICON_ONLY %></option>
<option value="1"<%= toolbar == 1 ? " selected=\"selected\"" : "" %>><%: Resources.STR_TEXT_ONLY %></option>
</select>
