<%@ Page Language="C#" Inherits="Obnevio.WebAccess.JavascriptStrings" %>
