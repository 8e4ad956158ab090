<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Helper.DocInfoLogin" %>
