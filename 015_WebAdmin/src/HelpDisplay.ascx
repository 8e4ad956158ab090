<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.HelpDisplay" %>
<%@ Import Namespace="WebAdminResources.Properties" %>
<% int help = new WebAdmin.QuickRetrieval.SessionCache(Session).GetProfileHelper().HelpLocation; %>
<label for="HelpSel"><%: Resources.STR_HELP_SELECTION %></label>
<select id="HelpSel">
<option value="0"<%= help == 0 ? " selected=\"selected\"" : "" %>><%: Resources.STR_FIRST_ONLINE_HELP %></option>
<option value="1"<%= help == 1 ? " selected=\"selected\"" : "" %>><%: Resources.STR_LOCAL_HELP %></option>
</select>
