<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.Volumes.VolumeDeleteReason" %>
