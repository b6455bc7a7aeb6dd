<%@ Control Language="C#" Inherits="Brirelix.TitleBanner" AutoEventWireup="false" %>
<div class="banner"><b>Brirelix</b> &nbsp; <asp:Label id="lblWhoAmI" runat="server" /></div>
