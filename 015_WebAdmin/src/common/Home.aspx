<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.common.Home" MasterPageFile="~/Site.Master" %>
