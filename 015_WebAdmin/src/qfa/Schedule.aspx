<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.qfa.Schedule" MasterPageFile="~/Site.Master" %>
