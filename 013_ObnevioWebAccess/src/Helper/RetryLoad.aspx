<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Helper.RetryLoad" %>
