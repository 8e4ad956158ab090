<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.MetadataService" %>
