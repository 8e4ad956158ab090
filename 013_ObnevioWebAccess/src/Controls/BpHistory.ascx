<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Controls.BpHistory" %>
