<%@ Page Language="C#" Inherits="Obnevio.WebAccess.BriefcaseSignatureImage" %>
