// Stand-in for ZfLib, the fax server's COM client API, which can't be had here. It keeps each
// user's faxes as small control files (key=value lines) with their images under a data root:
// Users/<name>/IN and OUT, cover sheets and letterheads under System. It does not transmit.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ZfLib
{
	public enum StatusEnum
	{
		szAdding, szConverting, szWaiting, szRetryWaiting, szHeld, szConnecting, szSending,
		szReceiving, szAborting, szAccepted, szSent, szOK, szWarning, szFailed, szRetryFailed,
		spostSent = szOK, spostBad = szFailed, Delayed = szWaiting, Held = szHeld
	}

	public enum UserStatusEnum { uszNew, uszReceived, uszRead, uszHeld, uszQuote, uszPreview }

	public enum EventEnum
	{
		szRecdOK, szRecdError, szRouteAccepted, szRouteError, szRouteSubmitted, szScanOk,
		szScanError, szSentOK, szSendWarning, szSentError
	}

	public enum PriorityEnum { Low, Normal, High }

	public enum SendTimeEnum { Now }

	public interface ZfAPI
	{
		string Version { get; }
		void SetBrirelixDirs(string server, string system, string users, string request);
		void Escape(string name, int code);
		bool AutoTempDirectory { get; set; }
		bool EnableImpersonation { get; set; }
		UserSession Logon(string userName, bool fLocal);
	}

	public class ZfAPIClass : ZfAPI
	{
		private string strServer, strSystem, strUsers, strRequest;
		private bool fAutoTemp, fImpersonation;

		/// <summary>
		/// Without SetBrirelixDirs the directories lie under the folder that BRIRELIX names.
		/// </summary>
		public ZfAPIClass()
		{
			string strRoot = Environment.GetEnvironmentVariable("BRIRELIX");
			if (strRoot != null && strRoot != string.Empty)
				SetBrirelixDirs(Path.Combine(strRoot, "Server"), Path.Combine(strRoot, "System"),
					Path.Combine(strRoot, "Users"), Path.Combine(strRoot, "Request"));
		}

		public string Version
		{
			get { return typeof(ZfAPIClass).Assembly.GetName().Version.ToString(); }
		}

		public void SetBrirelixDirs(string server, string system, string users, string request)
		{
			strServer = server;
			strSystem = system;
			strUsers = users;
			strRequest = request;
		}

		public void Escape(string name, int code)
		{
		}

		public bool AutoTempDirectory
		{
			get { return fAutoTemp; }
			set { fAutoTemp = value; }
		}

		public bool EnableImpersonation
		{
			get { return fImpersonation; }
			set { fImpersonation = value; }
		}

		/// <summary>
		/// Opens Users/&lt;account&gt;, the account being the part of the name after a backslash.
		/// </summary>
		public UserSession Logon(string userName, bool fLocal)
		{
			if (strUsers == null || strUsers == string.Empty)
				throw new COMException("The fax server's directories are not set");
			string strAccount = userName.Substring(userName.IndexOf('\\') + 1);
			string strArea = Path.Combine(strUsers, strAccount);
			if (strAccount == string.Empty || !Directory.Exists(strArea))
				throw new COMException("Unknown fax user: " + userName);
			return new UserSession(strAccount, strArea, strSystem);
		}
	}

	public class UserSession
	{
		private string strName, strArea;
		private Hashtable settings;
		private Server server;

		internal UserSession(string name, string area, string system)
		{
			strName = name;
			strArea = area;
			settings = MsgFile.Read(Path.Combine(area, "user.ini"));
			server = new Server(system);
		}

		public Inbox Inbox
		{
			get { return new Inbox(Path.Combine(strArea, "IN")); }
		}

		public Outbox Outbox
		{
			get { return new Outbox(Path.Combine(strArea, "OUT")); }
		}

		public Server Server
		{
			get { return server; }
		}

		public MailInfo MailInfo
		{
			get { return new MailInfo(int.Parse(MsgFile.Get(settings, "mailtype", "0")), MsgFile.Get(settings, "mailaddress", "")); }
		}

		public string FromName
		{
			get { return MsgFile.Get(settings, "fromname", strName); }
		}

		public string UserArea
		{
			get { return strArea; }
		}

		public NewMessage CreateNewMsg()
		{
			return new NewMessage(Path.Combine(strArea, "OUT"), MsgFile.Get(settings, "coversheet", ""), MsgFile.Get(settings, "letterhead", ""));
		}
	}

	public class MailInfo
	{
		private int nType;
		private string strAddress;

		internal MailInfo(int type, string address)
		{
			nType = type;
			strAddress = address;
		}

		public int Type
		{
			get { return nType; }
		}

		public string Address
		{
			get { return strAddress; }
		}
	}

	public class Folder
	{
		protected string strDir;

		internal Folder(string dir)
		{
			strDir = dir;
		}

		/// <summary>
		/// The messages oldest first, in the order of their body ids.
		/// </summary>
		public Messages GetMsgList()
		{
			ArrayList list = new ArrayList();
			if (Directory.Exists(strDir))
			{
				string[] files = Directory.GetFiles(strDir, "*.msg");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
					list.Add(new Msg(file));
			}
			return new Messages(list);
		}

		public Message GetMsg(string body)
		{
			string file = Path.Combine(strDir, Path.GetFileName(body) + ".msg");
			if (!File.Exists(file))
				throw new COMException("No such message: " + body);
			return new Msg(file);
		}
	}

	public class Inbox : Folder
	{
		internal Inbox(string dir) : base(dir) {}
	}

	public class Outbox : Folder
	{
		internal Outbox(string dir) : base(dir) {}
	}

	/// <summary>
	/// A read-only list, as the API's collections are.
	/// </summary>
	public class ItemList<T> : IEnumerable
	{
		private ArrayList list;

		internal ItemList(ArrayList list)
		{
			this.list = list;
		}

		public int Count
		{
			get { return list.Count; }
		}

		public T this[int i]
		{
			get { return (T) list[i]; }
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public class Messages : ItemList<Message>
	{
		internal Messages(ArrayList list) : base(list) {}
	}

	public interface Message
	{
		MessageInfo GetMsgInfo();
		MessageHistories GetMsgHistories();
		void DeleteMsg(bool fDeleteFiles);
		void AbortMsg();
		void RushMsg();
		void HoldMsg();
		void ReleaseMsg();
		void MarkMsgAsRead();
	}

	public class Msg : Message
	{
		private string strFile;
		private Hashtable values;

		internal Msg(string file)
		{
			strFile = file;
			values = MsgFile.Read(file);
		}

		private StatusEnum Status
		{
			get { return (StatusEnum) Enum.Parse(typeof(StatusEnum), MsgFile.Get(values, "status", "szOK")); }
		}

		public MessageInfo GetMsgInfo()
		{
			string strImage = MsgFile.Get(values, "image", "");
			if (strImage != string.Empty)
				strImage = Path.Combine(Path.GetDirectoryName(strFile), strImage);
			return new MessageInfo(Path.GetFileNameWithoutExtension(strFile), Status,
				(UserStatusEnum) Enum.Parse(typeof(UserStatusEnum), MsgFile.Get(values, "userstatus", "uszNew")),
				MsgFile.Get(values, "comment", ""), MsgFile.Get(values, "subject", ""), strImage);
		}

		/// <summary>
		/// A history line holds date|recipient number|name|organisation|number|event.
		/// </summary>
		public MessageHistories GetMsgHistories()
		{
			ArrayList list = new ArrayList();
			foreach (string line in (ArrayList) values["history"])
			{
				string[] f = line.Split('|');
				list.Add(new MessageHistory(DateTime.Parse(f[0], CultureInfo.InvariantCulture), int.Parse(f[1]),
					f[2], f[3], f[4], (EventEnum) Enum.Parse(typeof(EventEnum), f[5])));
			}
			return new MessageHistories(list);
		}

		public void DeleteMsg(bool fDeleteFiles)
		{
			string strImage = GetMsgInfo().ImageFilePath;
			if (strImage != string.Empty)
				File.Delete(strImage);
			File.Delete(strFile);
		}

		/// <summary>
		/// A message in progress fails; a finished one has nothing left to abort.
		/// </summary>
		public void AbortMsg()
		{
			StatusEnum status = Status;
			if (status == StatusEnum.szOK || status == StatusEnum.szWarning || status == StatusEnum.szFailed)
				throw new COMException("The message is finished: " + strFile);
			Save("status", StatusEnum.szFailed.ToString());
		}

		public void RushMsg()
		{
			Save("priority", PriorityEnum.High.ToString());
		}

		public void HoldMsg()
		{
			if (Status == StatusEnum.szWaiting)
			{
				values["status"] = StatusEnum.szHeld.ToString();
				Save("userstatus", UserStatusEnum.uszHeld.ToString());
			}
		}

		public void ReleaseMsg()
		{
			if (Status == StatusEnum.szHeld)
			{
				values["status"] = StatusEnum.szWaiting.ToString();
				Save("userstatus", UserStatusEnum.uszNew.ToString());
			}
		}

		public void MarkMsgAsRead()
		{
			Save("userstatus", UserStatusEnum.uszRead.ToString());
		}

		private void Save(string key, string value)
		{
			values[key] = value;
			MsgFile.Write(strFile, values);
		}
	}

	public class MessageInfo
	{
		private string strBody, strComment, strSubject, strImage;
		private StatusEnum status;
		private UserStatusEnum userStatus;

		internal MessageInfo(string body, StatusEnum status, UserStatusEnum userStatus, string comment, string subject, string image)
		{
			strBody = body;
			this.status = status;
			this.userStatus = userStatus;
			strComment = comment;
			strSubject = subject;
			strImage = image;
		}

		public string Body { get { return strBody; } }
		public StatusEnum Status { get { return status; } }
		public UserStatusEnum UserStatus { get { return userStatus; } }
		public string Comment { get { return strComment; } }
		public string Subject { get { return strSubject; } }
		public string ImageFilePath { get { return strImage; } }

		public int ImageSize
		{
			get { return strImage != string.Empty && File.Exists(strImage) ? (int) new FileInfo(strImage).Length : 0; }
		}

		public UCOMIStream ImageStream
		{
			get { return new ImageStream(File.ReadAllBytes(strImage)); }
		}
	}

	public class MessageHistories : ItemList<MessageHistory>
	{
		internal MessageHistories(ArrayList list) : base(list) {}
	}

	public class MessageHistory
	{
		private DateTime date;
		private int nAddrNum;
		private string strName, strOrganisation, strRouteParams;
		private EventEnum evt;

		internal MessageHistory(DateTime date, int addrNum, string name, string organisation, string routeParams, EventEnum evt)
		{
			this.date = date;
			nAddrNum = addrNum;
			strName = name;
			strOrganisation = organisation;
			strRouteParams = routeParams;
			this.evt = evt;
		}

		public DateTime Date { get { return date; } }
		public int AddrNum { get { return nAddrNum; } }
		public string Name { get { return strName; } }
		public string Organisation { get { return strOrganisation; } }
		public string RouteParams { get { return strRouteParams; } }
		public EventEnum Event { get { return evt; } }
	}

	/// <summary>
	/// A read-only COM stream over a fax image held in memory.
	/// </summary>
	internal class ImageStream : UCOMIStream
	{
		private byte[] bytes;
		private int nPos;

		internal ImageStream(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			int n = Math.Min(cb, bytes.Length - nPos);
			Array.Copy(bytes, nPos, pv, 0, n);
			nPos += n;
			if (pcbRead != IntPtr.Zero)
				Marshal.WriteInt32(pcbRead, n);
		}

		public void Stat(out STATSTG pstatstg, int grfStatFlag)
		{
			pstatstg = new STATSTG();
			pstatstg.type = 2;
			pstatstg.cbSize = bytes.Length;
		}

		public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { throw new NotSupportedException(); }
		public void SetSize(long libNewSize) { throw new NotSupportedException(); }
		public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
		public void Commit(int grfCommitFlags) { throw new NotSupportedException(); }
		public void Revert() { throw new NotSupportedException(); }
		public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
		public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
		public void Clone(out UCOMIStream ppstm) { throw new NotSupportedException(); }
	}

	public class Server
	{
		private string strSystem;

		internal Server(string system)
		{
			strSystem = system;
		}

		public ServerInfo GetServerInfo()
		{
			return new ServerInfo(strSystem);
		}
	}

	/// <summary>
	/// Cover sheets and letterheads are the files under System/Coversheets and System/Letterheads.
	/// </summary>
	public class ServerInfo
	{
		private string strSystem;

		internal ServerInfo(string system)
		{
			strSystem = system;
		}

		public Coversheets Coversheets
		{
			get
			{
				Coversheets list = new Coversheets();
				foreach (string name in Names("Coversheets"))
					list.Add(new CoverSheet(name));
				return list;
			}
		}

		public Letterheads Letterheads
		{
			get
			{
				Letterheads list = new Letterheads();
				foreach (string name in Names("Letterheads"))
					list.Add(new Letterhead(name));
				return list;
			}
		}

		private ArrayList Names(string folder)
		{
			ArrayList names = new ArrayList();
			string dir = Path.Combine(strSystem, folder);
			if (!Directory.Exists(dir))
				throw new COMException("No such folder: " + dir);
			foreach (string file in Directory.GetFiles(dir))
				names.Add(Path.GetFileNameWithoutExtension(file));
			names.Sort(StringComparer.Ordinal);
			return names;
		}
	}

	public class Coversheets : ArrayList {}

	public class Letterheads : ArrayList {}

	public class CoverSheet
	{
		private string strName;
		internal CoverSheet(string name) { strName = name; }
		public string Name { get { return strName; } }
	}

	public class Letterhead
	{
		private string strName;
		internal Letterhead(string name) { strName = name; }
		public string Name { get { return strName; } }
	}

	public class Recipients
	{
		internal ArrayList list = new ArrayList();

		public void AddFaxRecipient(string name, string organisation, string number)
		{
			list.Add(new string[] { name, organisation, number });
		}
	}

	public class Files : ArrayList {}

	public class NewMessage
	{
		private string strDir;
		public string CoverSheet, Letterhead, Covertext = "", Text = "", Subject = "";
		public PriorityEnum Priority = PriorityEnum.Normal;
		public bool Hold, Preview;
		public SendTimeEnum SendTime = SendTimeEnum.Now;
		public Recipients Recipients = new Recipients();
		public Files Files = new Files();

		internal NewMessage(string dir, string coverSheet, string letterhead)
		{
			strDir = dir;
			CoverSheet = coverSheet;
			Letterhead = letterhead;
		}

		/// <summary>
		/// Queues the fax under a fresh body id in OUT, with the first file as its image: held
		/// for preview when Hold is set, else waiting.
		/// </summary>
		public void Send()
		{
			if (Recipients.list.Count == 0)
				throw new COMException("The fax has no recipient");
			Directory.CreateDirectory(strDir);
			int nLast = 0;
			foreach (string file in Directory.GetFiles(strDir, "*.msg"))
				nLast = Math.Max(nLast, int.Parse(Path.GetFileNameWithoutExtension(file)));
			string strBody = (nLast + 1).ToString("D8");

			Hashtable values = new Hashtable();
			values["history"] = new ArrayList();
			values["status"] = (Hold ? StatusEnum.szHeld : StatusEnum.szWaiting).ToString();
			values["userstatus"] = (Hold ? UserStatusEnum.uszPreview : UserStatusEnum.uszNew).ToString();
			values["comment"] = "To: " + ((string[]) Recipients.list[0])[0];
			values["subject"] = Subject;
			values["priority"] = Priority.ToString();
			values["coversheet"] = CoverSheet;
			values["letterhead"] = Letterhead;
			values["text"] = CoverSheet != string.Empty ? Covertext : Text;
			if (Files.Count > 0)
			{
				string strImage = strBody + Path.GetExtension((string) Files[0]);
				File.Copy((string) Files[0], Path.Combine(strDir, strImage));
				values["image"] = strImage;
			}
			string strDate = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
			for (int i = 0; i < Recipients.list.Count; i++)
			{
				string[] r = (string[]) Recipients.list[i];
				((ArrayList) values["history"]).Add(string.Join("|", new string[] {
					strDate, i.ToString(), r[0], r[1], r[2], EventEnum.szRouteSubmitted.ToString() }));
			}
			MsgFile.Write(Path.Combine(strDir, strBody + ".msg"), values);
		}
	}

	/// <summary>
	/// Reads and writes key=value files; "history" lines are gathered into a list, and line
	/// breaks and backslashes in values are escaped.
	/// </summary>
	internal class MsgFile
	{
		internal static Hashtable Read(string file)
		{
			Hashtable values = new Hashtable();
			ArrayList history = new ArrayList();
			values["history"] = history;
			if (!File.Exists(file))
				return values;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				int n = line.IndexOf('=');
				if (n < 0)
					continue;
				string key = line.Substring(0, n).Trim().ToLower();
				string value = Regex.Replace(line.Substring(n + 1), @"\\(.)", delegate(Match m) { return m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value; });
				if (key == "history")
					history.Add(value);
				else
					values[key] = value;
			}
			return values;
		}

		internal static void Write(string file, Hashtable values)
		{
			StringBuilder sb = new StringBuilder();
			foreach (DictionaryEntry entry in values)
			{
				if ((string) entry.Key != "history")
					sb.Append(entry.Key).Append('=').Append(Encode((string) entry.Value)).Append('\n');
			}
			foreach (string line in (ArrayList) values["history"])
				sb.Append("history=").Append(Encode(line)).Append('\n');
			File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
		}

		internal static string Get(Hashtable values, string key, string defaultValue)
		{
			string value = (string) values[key];
			return value != null ? value : defaultValue;
		}

		private static string Encode(string value)
		{
			return value.Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n");
		}
	}
}
