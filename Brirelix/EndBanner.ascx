<%@ Control Language="C#" Inherits="Brirelix.EndBanner" AutoEventWireup="false" %>
<hr />
