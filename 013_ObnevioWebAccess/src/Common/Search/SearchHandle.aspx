<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Common.Search.SearchHandle" %>
