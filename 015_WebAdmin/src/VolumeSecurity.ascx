<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeSecurity" %>
<%@ Register TagPrefix="uc" TagName="VolumeAssignRights" Src="~/VolumeAssignRights.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeEffectiveRights" Src="~/VolumeEffectiveRights.ascx" %>
<uc:VolumeAssignRights ID="AssignRights" runat="server" />
<uc:VolumeEffectiveRights ID="EffectiveRights" runat="server" />
