<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.ImportService" %>
