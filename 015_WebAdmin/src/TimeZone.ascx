<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.TimeZone" %>
<%@ Import Namespace="WebAdminResources.Properties" %>
<% WebAdmin.ProfileHelper profile = new WebAdmin.QuickRetrieval.SessionCache(Session).GetProfileHelper();
   string zone = profile.TimeZone ?? "";
   zone = zone.Substring(zone.IndexOf(':') + 1); %>
<label for="TimeZoneSel"><%: Resources.STR_TIME_ZONE %></label>
<select id="TimeZoneSel">
<% foreach (var item in new WebAdmin.TimeZoneReader(Context).GetTimeZones()) { %>
<option value="<%: item.Value %>"<%= item.Value == zone ? " selected=\"selected\"" : "" %>><%: item.Key %></option>
<% } %>
</select>
<input type="checkbox" id="UseHijriChk"<%= profile.UseHijri == "1" ? " checked=\"checked\"" : "" %> />
<label for="UseHijriChk"><%: Resources.STR_USE_HIJRI %></label>
