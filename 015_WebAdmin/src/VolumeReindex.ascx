<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeReindex" %>
