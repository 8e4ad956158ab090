<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.ExportService" %>
