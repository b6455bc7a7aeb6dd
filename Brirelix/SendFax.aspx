<%@ Page Language="C#" Inherits="Brirelix.SendFax" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBanner" Src="TitleBanner.ascx" %>
<%@ Register TagPrefix="zf" TagName="EndBanner" Src="EndBanner.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" />
<script type="text/javascript">
function OnPopup(url)
{
	window.open(url, "SendFaxPopup", "width=560,height=520,resizable=yes,scrollbars=yes");
}
function OnAttach() { OnPopup("Attach.aspx"); }
function OnPrevRecip() { OnPopup("PrevRecip.aspx"); }
function OnAddrbook() { OnPopup("Addrbook.aspx"); }
function OnAddNum()
{
	var frm = document.forms["SendFax"];
	var name = frm.elements["txtName"], org = frm.elements["txtOrg"], num = frm.elements["txtNum"];
	var to = frm.elements["txtTo"];
	if (num.value.length == 0) return;
	var addr = name.value + "@" + (org.value.length > 0 ? org.value + "@" : "") + num.value;
	to.value = to.value.length > 0 ? to.value + "; " + addr : addr;
	name.value = org.value = num.value = "";
}
</script>
</head>
<body>
<form id="SendFax" runat="server">
<zf:TitleBanner runat="server" />
<p class="tabs"><a href="Inbox.aspx"><asp:Label id="lblIn" runat="server" /></a> <a href="Outbox.aspx"><asp:Label id="lblOut" runat="server" /></a> <a href="SendFax.aspx"><asp:Label id="lblSend" runat="server" /></a></p>
<p><asp:LinkButton id="lbtnSend" runat="server" /></p>
<table cellpadding="3">
<tr><td><a id="lbtnTo" runat="server" href="javascript:OnAddrbook()"><asp:Literal id="ltlTo" runat="server" /></a><asp:Label id="lblTo" runat="server" /></td>
<td><asp:TextBox id="txtTo" runat="server" Columns="70" />
<asp:RequiredFieldValidator id="vrfTo" runat="server" ControlToValidate="txtTo" Display="Dynamic" CssClass="listerror" />
<asp:RegularExpressionValidator id="vreTo" runat="server" ControlToValidate="txtTo" Display="Dynamic" CssClass="listerror" /></td></tr>
<tr><td></td><td><a href="javascript:OnPrevRecip()"><asp:Literal id="ltlPrevRecip" runat="server" /></a></td></tr>
<tr><td><asp:Label id="lblFaxAddr" runat="server" /></td>
<td><asp:Label id="lblName" runat="server" /> <input type="text" name="txtName" />
<asp:Label id="lblOrg" runat="server" /> <input type="text" name="txtOrg" />
<asp:Label id="lblNum" runat="server" /> <input type="text" name="txtNum" />
<a href="javascript:OnAddNum()"><asp:Literal id="ltlAddNum" runat="server" /></a></td></tr>
<tr><td><asp:Label id="lblSubject" runat="server" /></td><td><asp:TextBox id="txtSubject" runat="server" Columns="70" /></td></tr>
<tr><td><a href="javascript:OnAttach()"><asp:Literal id="ltlAttach" runat="server" /></a></td>
<td><% DisplayAttachments(); %><asp:Label id="lblAttachList" runat="server" /></td></tr>
<tr><td><asp:Label id="lblPriority" runat="server" /></td><td><asp:DropDownList id="ddPriority" runat="server" /></td></tr>
<tr><td><asp:Label id="lblCoversheet" runat="server" /></td><td><asp:DropDownList id="ddCoversheet" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLetterhead" runat="server" /></td><td><asp:DropDownList id="ddLetterhead" runat="server" /></td></tr>
<tr><td></td><td><asp:TextBox id="txtNote" runat="server" TextMode="MultiLine" Columns="70" Rows="8" />
<asp:CustomValidator id="vcAttachOrNote" runat="server" OnServerValidate="AttachNoteServerValidate" Display="Dynamic" CssClass="listerror" /></td></tr>
<tr><td></td><td><asp:CheckBox id="cbRetPrev" runat="server" /> <asp:Label id="lblRetPrev" runat="server" AssociatedControlID="cbRetPrev" /></td></tr>
</table>
<p><asp:LinkButton id="lbtnSend2" runat="server" /></p>
<zf:EndBanner runat="server" />
</form>
</body>
</html>
