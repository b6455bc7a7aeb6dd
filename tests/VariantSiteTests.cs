/*
 * Runs a second site whose copied Web.config forces French, empties the address-book server
 * setting and shows two faxes per page. The browser asks for German, so French pages show that the
 * setting, not the header, chooses the language. The tests page through the inbox with image
 * buttons, check that the send page has no address-book link, and check that an ended session is
 * logged with its user.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xunit;

namespace Brirelix.Tests
{
	/// <summary>
	/// A second site beside the first: French forced, no address-book server, two faxes a page.
	/// </summary>
	public class VariantSite : Site
	{
		/// <summary>
		/// Each key replaces the value of the same key in the copied Web.config.
		/// </summary>
		public VariantSite() : base(new Dictionary<string, string> {
			{ "Brirelix.Web.ForceLanguage", "fr" },
			{ "Brirelix.Web.MSXServer", "" },
			{ "Brirelix.Web.ItemsPerPage", "2" } })
		{
		}
	}

	public class VariantSiteTests : IClassFixture<VariantSite>
	{
		private readonly VariantSite site;
		private readonly Browser alice;

		public VariantSiteTests(VariantSite site)
		{
			this.site = site;
			alice = new Browser(site, "alice", "alice-fax");
			// German is requested so that French pages prove the forced language wins.
			alice.AcceptLanguage = "de";
		}

		[Fact]
		public void InboxPagesThroughFaxesInTheForcedLanguage()
		{
			// Decoded because accented letters may come back as entities.
			string html = WebUtility.HtmlDecode(alice.Get("Inbox.aspx"));
			Assert.Contains("<title id=\"title\">Boîte de réception</title>", html);
			// With two items per page, the four inbox faxes split into items 1 to 2 and 3 to 4.
			Assert.Contains("Éléments 1 à 2 sur 4", html);
			Assert.Contains("fax=00000004", html);

			// A target containing ibtn is posted as an image click, which moves to the next page.
			html = WebUtility.HtmlDecode(alice.PostBack("fiInbox$ibtnNext"));
			Assert.Contains("Éléments 3 à 4 sur 4", html);
			Assert.Contains("fax=00000001", html);
			Assert.DoesNotContain("fax=00000004", html);

			// Next on the last page stays there, and First returns to the start.
			Assert.Contains("Éléments 3 à 4 sur 4", WebUtility.HtmlDecode(alice.PostBack("fiInbox$ibtnNext")));
			Assert.Contains("Éléments 1 à 2 sur 4", WebUtility.HtmlDecode(alice.PostBack("fiInbox$ibtnFirst")));
		}

		[Fact]
		public void NoAddressBookWithoutAServer()
		{
			string html = WebUtility.HtmlDecode(alice.Get("SendFax.aspx"));
			Assert.DoesNotContain("id=\"lbtnTo\"", html);
			Assert.Contains("<span id=\"lblTo\">À :</span>", html);
		}

		[Fact]
		public void SessionEndIsLoggedWithItsUser()
		{
			// The site never ends a session itself, so a page of the test's own abandons it, as a
			// timeout would.
			File.WriteAllText(Path.Combine(site.Data, "web", "Abandon.aspx"), "<%@ Page Language=\"C#\" %><% Session.Abandon(); %>");
			// The page was written into the site's own web root copy, which exists only because
			// this fixture passes settings.
			alice.Get("Abandon.aspx");
			// The log line ending in the user name must be followed on the next line by the
			// session end marker.
			Assert.Matches(", alice\n[^\n]* --- Session End ---", File.ReadAllText(Path.Combine(site.Data, "Brirelix.log")));
		}
	}
}
