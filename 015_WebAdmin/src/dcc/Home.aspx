<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.Home" MasterPageFile="~/Site.Master" %>
