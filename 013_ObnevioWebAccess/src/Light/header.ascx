<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.Header" %>
