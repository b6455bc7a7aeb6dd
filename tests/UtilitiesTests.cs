/*
 * Calls the helper class directly through the fax API library, without a web server. xUnit makes a
 * new instance for each test, so each test gets its own fresh copy of the demo data and a new
 * sign-in. The tests check how fax bodies and indexes map to image paths and streams, and how
 * message status and folder choose an icon and a resource name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Brirelix.Common;
using ZfLib;
using Xunit;

namespace Brirelix.Tests
{
	/// <summary>
	/// The Utilities helpers over a copy of the demo data, through the fax API stand-in.
	/// </summary>
	public class UtilitiesTests
	{
		private readonly UserSession alice;

		public UtilitiesTests()
		{
			// Points the API at the Server, System, Users and Request folders of the copied data
			// before signing in.
			ZfAPI api = new ZfAPIClass();
			string root = Site.CopyData();
			api.SetBrirelixDirs(Path.Combine(root, "Server"), Path.Combine(root, "System"), Path.Combine(root, "Users"), Path.Combine(root, "Request"));
			// Signs in by domain and account; the session gives access to the folders and their
			// messages.
			alice = api.Logon(@"DEMO\alice", false);
		}

		[Fact]
		public void FaxFilenameByIndexAndByBody()
		{
			// An index counts faxes from the oldest, so inbox index 0 is 00000001 and outbox index
			// 2 is 00000003.
			Assert.EndsWith(Path.Combine("IN", "00000001.tif"), Utilities.GetFaxFilename(alice, BrirelixFolder.Inbox, 0));
			Assert.EndsWith(Path.Combine("OUT", "00000003.tif"), Utilities.GetFaxFilename(alice, BrirelixFolder.Outbox, 2));
			// An index past the end gives an empty string instead of an exception.
			Assert.Equal(string.Empty, Utilities.GetFaxFilename(alice, BrirelixFolder.Inbox, 9));
			Assert.EndsWith(Path.Combine("OUT", "00000002.tif"), Utilities.GetFaxFilename(alice, BrirelixFolder.Outbox, "00000002"));
			// An undefined folder value, such as 7, is refused with an ArgumentException.
			Assert.Throws<ArgumentException>(() => Utilities.GetFaxFilename(alice, (BrirelixFolder) 7, 0));
		}

		[Fact]
		public void FaxStreamHoldsTheImage()
		{
			UCOMIStream stream = Utilities.GetFaxStream(alice, BrirelixFolder.Inbox, "00000004");
			STATSTG stat;
			// The size from Stat sets the buffer length and one Read fills the buffer; passing
			// IntPtr.Zero as the bytes-read pointer means no count comes back.
			stream.Stat(out stat, 0);
			byte[] bytes = new byte[stat.cbSize];
			stream.Read(bytes, (int) stat.cbSize, IntPtr.Zero);
			Assert.Equal(File.ReadAllBytes(Utilities.GetFaxFilename(alice, BrirelixFolder.Inbox, "00000004")), bytes);
		}

		[Fact]
		public void IconAndResourceFollowStatusAndFolder()
		{
			MessageInfo read = alice.Inbox.GetMsg("00000001").GetMsgInfo();
			MessageInfo fresh = alice.Inbox.GetMsg("00000004").GetMsgInfo();
			MessageInfo failed = alice.Outbox.GetMsg("00000002").GetMsgInfo();
			MessageInfo held = alice.Outbox.GetMsg("00000003").GetMsgInfo();
			// The same read fax gets a different icon and resource name in each folder, so the
			// folder chooses the set.
			Assert.Equal(@"images\document.gif", Utilities.GetIconFromStatus(read, BrirelixFolder.Inbox));
			Assert.Equal(@"images\newfax.gif", Utilities.GetIconFromStatus(fresh, BrirelixFolder.Inbox));
			Assert.Equal(@"images\ok.gif", Utilities.GetIconFromStatus(read, BrirelixFolder.Outbox));
			Assert.Equal(@"images\failed.gif", Utilities.GetIconFromStatus(failed, BrirelixFolder.Outbox));
			Assert.Equal(@"images\held.gif", Utilities.GetIconFromStatus(held, BrirelixFolder.Outbox));
			Assert.Equal("RecdSts", Utilities.GetResourceNameFromStatus(read, BrirelixFolder.Inbox));
			Assert.Equal("OKSts", Utilities.GetResourceNameFromStatus(read, BrirelixFolder.Outbox));
			Assert.Equal("HeldSts", Utilities.GetResourceNameFromStatus(held, BrirelixFolder.Outbox));

			// Releasing the held fax makes it waiting; sending a new held message adds outbox fax
			// 00000004, which shows as a preview.
			alice.Outbox.GetMsg("00000003").ReleaseMsg();
			NewMessage msg = alice.CreateNewMsg();
			msg.Hold = true;
			msg.Recipients.AddFaxRecipient("Jane Doe", "", "+44 20 7946 0001");
			msg.Send();
			MessageInfo preview = alice.Outbox.GetMsg("00000004").GetMsgInfo();
			Assert.Equal(@"images\waiting.gif", Utilities.GetIconFromStatus(alice.Outbox.GetMsg("00000003").GetMsgInfo(), BrirelixFolder.Outbox));
			Assert.Equal(@"images\preview.gif", Utilities.GetIconFromStatus(preview, BrirelixFolder.Outbox));
			Assert.Equal("PrevSts", Utilities.GetResourceNameFromStatus(preview, BrirelixFolder.Outbox));
		}

		[Fact]
		public void ExchangeAliasFromMailInfoElseAccountName()
		{
			// With a session, the alias comes from the account's mail information; without one, it
			// falls back to the name after the backslash.
			Assert.Equal("asmith", Utilities.GetExchangeAlias(alice, @"DEMO\alice"));
			Assert.Equal("bob", Utilities.GetExchangeAlias(null, @"DEMO\bob"));
		}
	}
}
