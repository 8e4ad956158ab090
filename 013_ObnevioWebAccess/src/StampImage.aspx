<%@ Page Language="C#" Inherits="Obnevio.WebAccess.StampImage" %>
