<%@ Page Language="C#" Inherits="Brirelix.SentFax" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBanner" Src="TitleBanner.ascx" %>
<%@ Register TagPrefix="zf" TagName="EndBanner" Src="EndBanner.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmSentFax" runat="server">
<zf:TitleBanner runat="server" />
<p class="tabs"><a href="Inbox.aspx"><asp:Label id="lblIn" runat="server" /></a> <a href="Outbox.aspx"><asp:Label id="lblOut" runat="server" /></a> <a href="SendFax.aspx"><asp:Label id="lblSend" runat="server" /></a></p>
<p><asp:Label id="lblSentBlurb" runat="server" /></p>
<ul>
<li><a href="Inbox.aspx"><asp:Literal id="ltlInbox" runat="server" /></a></li>
<li><a href="Outbox.aspx"><asp:Literal id="ltlOutbox" runat="server" /></a></li>
<li><a href="SendFax.aspx"><asp:Literal id="ltlSend" runat="server" /></a></li>
</ul>
<zf:EndBanner runat="server" />
</form>
</body>
</html>
