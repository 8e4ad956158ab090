<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.DocumentService" %>
