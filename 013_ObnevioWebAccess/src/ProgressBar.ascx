<%@ Control Language="C#" Inherits="Obnevio.WebAccess.ProgressBar" %>
