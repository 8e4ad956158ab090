<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.qfa.Home" MasterPageFile="~/Site.Master" %>
