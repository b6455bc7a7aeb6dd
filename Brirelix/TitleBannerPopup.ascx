<%@ Control Language="C#" Inherits="Brirelix.TitleBannerPopup" AutoEventWireup="false" %>
<div class="banner"><b>Brirelix</b></div>
