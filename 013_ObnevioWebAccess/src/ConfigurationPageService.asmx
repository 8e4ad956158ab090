<%@ WebService Language="C#" Class="Obnevio.WebAccess.ConfigurationPageService" %>
