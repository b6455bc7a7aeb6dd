<%@ Page Language="C#" Inherits="Brirelix.Info" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBannerPopup" Src="TitleBannerPopup.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmInfo" runat="server">
<zf:TitleBannerPopup runat="server" />
<p><b><asp:Label id="lblInfo" runat="server" /></b></p>
<table cellpadding="3">
<tr><td><asp:Literal id="ltlTo" runat="server" /></td><td><asp:Literal id="ltlToOut" runat="server" /></td></tr>
<tr><td><asp:Literal id="ltlSubject" runat="server" /></td><td><asp:Literal id="ltlSubjectOut" runat="server" /></td></tr>
<tr><td><asp:Literal id="ltlStatus" runat="server" /></td><td><asp:Literal id="ltlStatusOut" runat="server" /></td></tr>
</table>
<p><asp:Label id="lblTransHist" runat="server" /><br />
<select id="selRecipients" runat="server" size="10" style="width:480px"></select></p>
<p><a id="lnkClose" runat="server" href="javascript:window.close()"></a></p>
</form>
</body>
</html>
