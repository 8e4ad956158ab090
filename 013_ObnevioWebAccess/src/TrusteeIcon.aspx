<%@ Page Language="C#" Inherits="Obnevio.WebAccess.TrusteeIcon" %>
