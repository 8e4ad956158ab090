<%@ WebService Language="C#" Class="Obnevio.WebAccess.ScanningService" %>
