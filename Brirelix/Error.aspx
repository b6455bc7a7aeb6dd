<%@ Page Language="C#" Inherits="Brirelix.Error" AutoEventWireup="false" %>
<html>
<head><title id="title" runat="server">Error</title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmError" runat="server">
<p class="tabs"><asp:HyperLink id="hlnkIn" runat="server" NavigateUrl="Inbox.aspx">Inbox</asp:HyperLink> <asp:HyperLink id="hlnkOut" runat="server" NavigateUrl="Outbox.aspx">Outbox</asp:HyperLink> <asp:HyperLink id="hlnkSend" runat="server" NavigateUrl="SendFax.aspx">Send Fax</asp:HyperLink></p>
<asp:Label id="lblExHeader" runat="server"><h2>An error occurred</h2></asp:Label>
<asp:Label id="lblExTitle" runat="server" />
<p><asp:Label id="lblErrBlurb" runat="server" /></p>
<ul>
<li><a href="Inbox.aspx"><asp:Literal id="ltlInbox" runat="server" Text="Inbox" /></a></li>
<li><a href="Outbox.aspx"><asp:Literal id="ltlOutbox" runat="server" Text="Outbox" /></a></li>
<li><a href="SendFax.aspx"><asp:Literal id="ltlSend" runat="server" Text="Send Fax" /></a></li>
</ul>
</form>
</body>
</html>
