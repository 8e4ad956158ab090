<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Home" MasterPageFile="~/Site.Master" %>
