<%@ WebService Language="C#" Class="Obnevio.WebAccess.PluginService" %>
