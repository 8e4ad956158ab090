<%@ Page Language="C#" Inherits="Obnevio.WebAccess.SalesforceLanding" %>
