<%@ Page Language="C#" Inherits="Obnevio.WebAccess.OpenSearchRSS" %>
