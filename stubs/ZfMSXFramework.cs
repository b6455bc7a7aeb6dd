// Stand-in for ZfMSXFramework, the Exchange address-book component, which can't be had here.
// An Exchange server is a folder under $BRIRELIX/Exchange/ holding global.xml, the global
// contact list, and personal/<alias>.xml, each user's own; both of the shape that Search returns.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace ZfMSXFramework
{
	public enum SearchType
	{
		Unknown,
		NoResolution,
		GlobalResolution,
		GlobalandPersonalResolution
	}

	public interface IEqContacts
	{
		SearchType GetSearchType(string server, string alias);
		string Search(string server, string alias, string text);
	}

	public interface CContacts : IEqContacts
	{
	}

	public class CContactsClass : CContacts
	{
		public SearchType GetSearchType(string server, string alias)
		{
			if (server == null || server == string.Empty)
				return SearchType.Unknown;
			string strDir = ServerDir(server);
			if (!Directory.Exists(strDir))
				throw new COMException("Exchange server not found: " + server);
			if (!File.Exists(Path.Combine(strDir, "global.xml")))
				return SearchType.NoResolution;
			if (!File.Exists(PersonalList(strDir, alias)))
				return SearchType.GlobalResolution;
			return SearchType.GlobalandPersonalResolution;
		}

		/// <summary>
		/// The contacts whose name or company contains the text, ignoring case, from the lists
		/// that the search type allows.
		/// </summary>
		public string Search(string server, string alias, string text)
		{
			SearchType st = GetSearchType(server, alias);
			string strDir = ServerDir(server);
			XmlDocument result = new XmlDocument();
			result.AppendChild(result.CreateElement("Contacts"));
			if (st == SearchType.GlobalResolution || st == SearchType.GlobalandPersonalResolution)
				AddMatches(result, Path.Combine(strDir, "global.xml"), text);
			if (st == SearchType.GlobalandPersonalResolution)
				AddMatches(result, PersonalList(strDir, alias), text);
			return result.OuterXml;
		}

		private static string ServerDir(string server)
		{
			return Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("BRIRELIX") ?? "", "Exchange"), server);
		}

		private static string PersonalList(string strDir, string alias)
		{
			return Path.Combine(Path.Combine(strDir, "personal"), Path.GetFileName(alias) + ".xml");
		}

		private static void AddMatches(XmlDocument result, string file, string text)
		{
			XmlDocument list = new XmlDocument();
			list.Load(file);
			string strText = (text ?? "").ToLowerInvariant();
			foreach (XmlNode contact in list.DocumentElement.SelectNodes("Contact"))
			{
				XmlNode name = contact.SelectSingleNode("Name"), company = contact.SelectSingleNode("Company");
				if ((name != null && name.InnerText.ToLowerInvariant().Contains(strText)) ||
					(company != null && company.InnerText.ToLowerInvariant().Contains(strText)))
					result.DocumentElement.AppendChild(result.ImportNode(contact, true));
			}
		}
	}
}
