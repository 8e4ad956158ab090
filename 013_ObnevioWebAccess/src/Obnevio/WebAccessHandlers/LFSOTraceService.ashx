<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.LFSOTraceService" %>
