<%@ Page Language="C#" Inherits="Brirelix.Attach" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBannerPopup" Src="TitleBannerPopup.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" />
<script type="text/javascript">
function OnClose()
{
	// Posting the send page back lists the new attachments and keeps what was typed there.
	if (opener && !opener.closed && opener.document.forms["SendFax"])
		opener.document.forms["SendFax"].submit();
	window.close();
}
</script>
</head>
<body>
<form id="frmAttach" runat="server" enctype="multipart/form-data">
<zf:TitleBannerPopup runat="server" />
<p><asp:Literal id="ltlInstruct" runat="server" /></p>
<p><asp:Label id="lblFindFile" runat="server" /> <input type="file" id="flUpload" runat="server" /> <asp:LinkButton id="lbtnAttach" runat="server" /></p>
<p><asp:Label id="lblAtt2Msg" runat="server" /><br />
<asp:ListBox id="lbxFiles" runat="server" SelectionMode="Multiple" Rows="6" Width="400" /></p>
<p><asp:LinkButton id="lbtnRemove" runat="server" /> &nbsp; <a href="javascript:OnClose()"><asp:Literal id="ltlClose" runat="server" /></a></p>
</form>
</body>
</html>
