<%@ WebHandler Language="C#" Class="Obnevio.WebAccessHandlers.JournalsService" %>
