<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.GeneratePageService" %>
