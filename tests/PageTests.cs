/*
 * Drives the site end to end over HTTP, one test per page or job, against a single Site fixture
 * that xUnit starts once for the class and disposes afterwards. The constructor gives each test a
 * fresh Browser, so cookies and sessions start clean. The fax files on disk are shared, however,
 * and changes to them persist from test to test. A postback needs the hidden fields of a page
 * fetched first, so every form test begins with a Get. Assertions read both the returned HTML and
 * the message files under the fixture's copied data folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Brirelix.Tests
{
	/// <summary>
	/// The jobs of the site, through serve.sh as alice. Each test acts on faxes of its own.
	/// </summary>
	public class PageTests : IClassFixture<Site>
	{
		/// <summary>
		/// The shared fixture: it supplies the port that browsers use and the data folder whose
		/// files the assertions inspect.
		/// </summary>
		private readonly Site site;
		private readonly Browser alice;

		public PageTests(Site site)
		{
			this.site = site;
			// This Browser's cookie container carries the session for a single test.
			alice = new Browser(site, "alice", "alice-fax");
		}

		/// <summary>
		/// Builds the path of a file in the account's received-fax folder under the copied data;
		/// for example "00000003.msg" gives Data/Users/alice/IN/00000003.msg.
		/// </summary>
		private string Inbox(string file)
		{
			return Path.Combine(site.Data, "Users", "alice", "IN", file);
		}

		/// <summary>
		/// Does the same for the sent-fax folder, OUT, which holds the held, failed and newly sent
		/// faxes.
		/// </summary>
		private string Outbox(string file)
		{
			return Path.Combine(site.Data, "Users", "alice", "OUT", file);
		}

		[Fact]
		public void SignInAndLog()
		{
			// Send catches the WebException for the 401 and records its status instead of
			// throwing, so the bad password can be asserted on.
			Browser wrong = new Browser(site, "alice", "wrong");
			wrong.Get("Inbox.aspx");
			Assert.Equal(HttpStatusCode.Unauthorized, wrong.Status);

			Assert.Contains("Alice Smith", alice.Get("Inbox.aspx"));
			// The log sits at the top of the data folder, and both markers are there once the
			// first authenticated page has been served.
			string log = File.ReadAllText(Path.Combine(site.Data, "Brirelix.log"));
			Assert.Contains("--- Application Start ---", log);
			Assert.Contains("--- Session Start ---", log);
		}

		[Fact]
		public void InboxListsNewestFirst()
		{
			string html = alice.Get("Inbox.aspx");
			Assert.Contains("<title id=\"title\">Inbox</title>", html);
			// IndexOf returns -1 when the text is absent, so both bodies must be found, with
			// 00000004 earlier in the markup, for the assertion to pass.
			int newest = html.IndexOf("fax=00000004"), older = html.IndexOf("fax=00000003");
			Assert.True(newest > 0 && older > newest);
			// Each row's checkbox value is the message body and its numeric status joined by a
			// colon, the same format that the postbacks below send back.
			Assert.Contains("value=\"00000004:" + (int) ZfLib.StatusEnum.szOK + "\"", html);
			Assert.Contains("images\\newfax.gif", html);
		}

		[Fact]
		public void ViewStreamsTheImageAndMarksItRead()
		{
			// The raw bytes must match the image file exactly; viewing the fax also sets the
			// message's user status to read.
			byte[] image = alice.GetBytes("ViewFax.aspx?folder=0&fax=00000003");
			Assert.Equal(File.ReadAllBytes(Inbox("00000003.tif")), image);
			Assert.Contains("userstatus=uszRead", File.ReadAllText(Inbox("00000003.msg")));
		}

		[Fact]
		public void ForwardAttachesTheTickedFax()
		{
			// Loads the inbox so that PostBack has its hidden fields, such as the view state, to
			// resend.
			alice.Get("Inbox.aspx");
			// Ticks one checkbox by posting its name with the value the page gave it, then fires
			// the forward link; Send follows the redirect with a GET, so Url ends on the send
			// page.
			string html = alice.PostBack("lbtnForward", "fiInbox$cb2", "00000002:" + (int) ZfLib.StatusEnum.szOK);
			Assert.Contains("SendFax.aspx?fwd=1", alice.Url.ToString());
			Assert.Contains("00000002.tif", html);
		}

		[Fact]
		public void DeleteRemovesTheTickedFax()
		{
			alice.Get("Inbox.aspx");
			// After the delete the server renders the list again, so Html holds the updated inbox.
			alice.PostBack("lbtnDelete", "fiInbox$cb3", "00000001:" + (int) ZfLib.StatusEnum.szOK);
			Assert.False(File.Exists(Inbox("00000001.msg")));
			Assert.DoesNotContain("fax=00000001", alice.Html);
		}

		[Fact]
		public void OutboxRushHoldReleaseAndDelete()
		{
			// Used for both release and rush, because the fax is held at each of those two
			// postbacks.
			string held = "00000003:" + (int) ZfLib.StatusEnum.szHeld;
			alice.Get("Outbox.aspx");
			// The info link's argument is HTML-encoded inside the attribute, hence the &quot;
			// entities.
			Assert.Contains("OnInfo(&quot;00000003&quot;)", alice.Html);
			alice.PostBack("lbtnRelease", "fiOutbox$cb0", held);
			Assert.Contains("status=szWaiting", File.ReadAllText(Outbox("00000003.msg")));
			Assert.Contains("images\\waiting.gif", alice.Html);

			// After the release the fax is waiting, so the checkbox value sent carries the waiting
			// status.
			alice.PostBack("lbtnHold", "fiOutbox$cb0", "00000003:" + (int) ZfLib.StatusEnum.szWaiting);
			Assert.Contains("status=szHeld", File.ReadAllText(Outbox("00000003.msg")));
			Assert.Contains("userstatus=uszHeld", File.ReadAllText(Outbox("00000003.msg")));

			alice.PostBack("lbtnRush", "fiOutbox$cb0", held);
			// Rush is checked only through the priority written to the message file.
			Assert.Contains("priority=High", File.ReadAllText(Outbox("00000003.msg")));

			// A failed fax is finished: it is deleted, as there is nothing left to abort.
			alice.PostBack("lbtnDelete", "fiOutbox$cb1", "00000002:" + (int) ZfLib.StatusEnum.szFailed);
			Assert.False(File.Exists(Outbox("00000002.msg")));
			Assert.False(File.Exists(Outbox("00000002.tif")));
		}

		[Fact]
		public void InfoShowsEachRecipientsHistory()
		{
			// The info popup for a sent fax shows one history block per recipient, headed by the
			// name, the company when there is one, and the number.
			string html = alice.Get("Info.aspx?folder=1&fax=00000001");
			Assert.Contains("--- Jane Doe, Acme Supplies (+44 20 7946 0001) ---", html);
			Assert.Contains("--- Tom Brown (+44 161 496 0002) ---", html);
			Assert.Contains("Price list", html);
		}

		[Fact]
		public void SendToTwoRecipientsWithAttachmentAndCoverSheet()
		{
			// The send page is fetched first and kept, because the address book and attach pages
			// replace Html and Url.
			alice.Get("SendFax.aspx");
			Assert.Contains("id=\"lbtnTo\"", alice.Html);
			string sendPage = alice.Html;
			Uri sendUrl = alice.Url;
			alice.Get("Addrbook.aspx");
			// Each search posts the search text with the find link and leaves the first hit in row
			// 0 of the result table.
			alice.PostBack("lbtnFind", "txtSearch", "print");
			// A contact with a company only is listed under its company's name.
			Assert.Contains("atSearch_to0\" nowrap=\"\">Print Shop</td><td id=\"atSearch_org0\" nowrap=\"\"></td>", alice.Html);
			alice.PostBack("lbtnFind", "txtSearch", "taylor");
			Assert.Contains("atSearch_to0\" nowrap=\"\">Susan Taylor</td><td id=\"atSearch_org0\" nowrap=\"\"></td>", alice.Html);
			alice.PostBack("lbtnFind", "txtSearch", "smith");
			// Pulls the name, company and number cells of the first row; Singleline lets .*? cross
			// any line breaks between the cells.
			Match to = Regex.Match(alice.Html, "atSearch_to0\" nowrap=\"\">([^<]*)<.*?atSearch_org0\" nowrap=\"\">([^<]*)<.*?atSearch_num0\" nowrap=\"\">([^<]*)<", RegexOptions.Singleline);
			// Joins the three cells with @ into the recipient form that the To box accepts;
			// decoding undoes entities such as &amp; in a company name.
			string fromBook = WebUtility.HtmlDecode(to.Groups[1].Value + "@" + to.Groups[2].Value + "@" + to.Groups[3].Value);
			Assert.Equal("Robert Smith@Smith and Sons@+44 113 496 0201", fromBook);

			alice.Get("Attach.aspx");
			// Posts seven arbitrary bytes as an upload, after which the attach page lists the file
			// by its name.
			alice.PostFile("lbtnAttach", "flUpload", "report.tif", new byte[] { 73, 73, 42, 0, 1, 2, 3 });
			Assert.Contains(">report.tif</option>", alice.Html);

			// Closing the popup posts the send page back, which then lists the attachment.
			alice.Html = sendPage;
			alice.Url = sendUrl;
			// An empty target posts the form with no event, which redraws the send page so that it
			// shows the attachment added on the attach page.
			alice.PostBack("", "txtTo", fromBook);
			Assert.Contains(">report.tif</span>", alice.Html);
			// Two recipients separated by a semicolon: the one from the book has three @ parts and
			// the typed one has two, so the typed one's company stays empty in the message file.
			alice.PostBack("lbtnSend", "txtTo", fromBook + "; Tom Brown@+44 161 496 0002;", "txtSubject", "Quarterly figures",
				"ddCoversheet", "Confidential", "ddPriority", "Normal", "ddLetterhead", "Company", "txtNote", "See the figures.");
			Assert.Contains("SentFax.aspx", alice.Url.ToString());

			// The message file records the note, the cover sheet and one line per recipient,
			// giving its index, name, company, number and submitted state.
			string msg = File.ReadAllText(Outbox("00000004.msg"));
			Assert.Contains("comment=To: Robert Smith", msg);
			Assert.Contains("coversheet=Confidential", msg);
			Assert.Contains("text=See the figures.", msg);
			Assert.Contains("|0|Robert Smith|Smith and Sons|+44 113 496 0201|szRouteSubmitted", msg);
			Assert.Contains("|1|Tom Brown||+44 161 496 0002|szRouteSubmitted", msg);
			// The uploaded bytes become the fax image unchanged.
			Assert.Equal(new byte[] { 73, 73, 42, 0, 1, 2, 3 }, File.ReadAllBytes(Outbox("00000004.tif")));
			Assert.Contains("Quarterly figures", alice.Get("Outbox.aspx"));
			// Sending also records each recipient in the previous-recipients list.
			Assert.Contains("atPrevRecip_to0\" nowrap=\"\">Tom Brown<", alice.Get("PrevRecip.aspx"));
		}

		[Fact]
		public void EmptyToIsRefused()
		{
			alice.Get("SendFax.aspx");
			// An empty To box must block the send even when other fields are filled.
			alice.PostBack("lbtnSend", "txtTo", "", "txtNote", "Hello");
			// No redirect happens, so Url stays on the send page that shows the error.
			Assert.Contains("SendFax.aspx", alice.Url.ToString());
			Assert.Contains("Please enter at least one recipient.", alice.Html);
		}

		[Fact]
		public void TestPageReportsEachCheck()
		{
			// The test page runs a series of checks and shows each result in its own label.
			string html = alice.Get("Test.aspx");
			Assert.Contains("<span id=\"lblLang\">English</span>", html);
			Assert.Contains("<span id=\"lblQueryInbox\">Successful Inbox (", html);
			Assert.Contains("<span id=\"lblExchangeAlias\">asmith on demo</span>", html);
			Assert.Contains("<span id=\"lblSearch\">Personal and Global</span>", html);
			Assert.Contains("<span id=\"lblAddrSeach\">Successful</span>", html);
		}

		[Fact]
		public void BrowserLanguageChoosesTheStrings()
		{
			// Only this test's browser changes its header, and the quality values rank German
			// above English.
			alice.AcceptLanguage = "de-DE,de;q=0.9,en;q=0.5";
			Assert.Contains("<title id=\"title\">Posteingang</title>", alice.Get("Inbox.aspx"));
			Assert.Contains("Löschen", alice.Get("Outbox.aspx"));
		}

		[Fact]
		public void FailuresEndOnTheErrorPages()
		{
			// Removing this account's folder from the shared data makes its page request fail on
			// the server; in this class only this test signs in as bob.
			Directory.Delete(Path.Combine(site.Data, "Users", "bob"), true);
			Browser bob = new Browser(site, "bob", "bob-fax");
			// The error redirect is followed, so Url and Html describe the error page.
			bob.Get("Inbox.aspx");
			Assert.EndsWith("/Error.aspx", bob.Url.AbsolutePath);
			Assert.Contains("Unknown fax user: bob", bob.Html);

			// A missing fax requested from a popup page ends on the popup's own error page
			// instead.
			alice.Get("Info.aspx?folder=0&fax=00000099");
			Assert.EndsWith("/PopupError.aspx", alice.Url.AbsolutePath);
			Assert.Contains("No such message: 00000099", alice.Html);
		}
	}
}
