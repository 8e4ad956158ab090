<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.qfa.Sessions" MasterPageFile="~/Site.Master" %>
