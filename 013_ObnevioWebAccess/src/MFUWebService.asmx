<%@ WebService Language="C#" Class="Obnevio.WebAccess.MFUWebService" %>
