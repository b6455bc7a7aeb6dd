/*
 * Turns fax message and event states into display data, and fetches message images from a user
 * session. The status methods switch on a message's status, refining some cases by user status or
 * folder, and return an image path or a resource key. Unrecognised values are logged as a warning
 * plus a trace and yield an empty string. The image methods use the session's Inbox or Outbox and
 * throw ArgumentException for any other folder value.
 */
using System;
using System.Runtime.InteropServices;
using ZfLib;
using Microsoft.Win32;
using System.Xml.Serialization;
using Brirelix.SystemFramework;

namespace Brirelix.Common
{
	public class Utilities
	{

		#region Static Methods

		/// <summary>
		/// Held messages are split by user status, and OK or warning messages by folder. For
		/// example, an OK message in the Outbox gives images\ok.gif whatever its user status, while
		/// an Inbox one with uszNew gives images\newfax.gif.
		/// </summary>
		public static string GetIconFromStatus(MessageInfo msgInfo, BrirelixFolder folder)
		{

			switch (msgInfo.Status)
			{
				// Aborting
				case StatusEnum.szAborting:
					return @"images\aborting.gif";

				// Adding or converting
				case StatusEnum.szAdding :
				case StatusEnum.szConverting :
					return @"images\convert.gif";

				// Connecting
				case StatusEnum.szConnecting :
					return @"images\connect.gif";

				// Waiting or retry waiting
				case StatusEnum.szWaiting :
				case StatusEnum.szRetryWaiting :
					return @"images\waiting.gif";

				// Held, preview or quote
				case StatusEnum.szHeld :

					switch (msgInfo.UserStatus)
					{
						// Held, retry held or quote
						case UserStatusEnum.uszHeld :
						case UserStatusEnum.uszQuote :
							return @"images\held.gif";

						// Preview
						case UserStatusEnum.uszPreview :
							return @"images\preview.gif";

						// Any other user status on a held message gets no icon, so callers must
						// cope with an empty path.
						default :
							ApplicationLog.WriteWarning ("Illegal message user status (1)");
							ApplicationLog.WriteTrace (msgInfo.UserStatus.ToString());
							return string.Empty;
					}

				// Receiving
				case StatusEnum.szReceiving :
					return @"images\receive.gif";

				// Failed or retry failed
				case StatusEnum.szFailed :
				case StatusEnum.szRetryFailed :
					return @"images\failed.gif";

				// OK or warning
				case StatusEnum.szOK :
				case StatusEnum.szWarning :

					if (folder == BrirelixFolder.Inbox)
					{
						// New or read fax
						switch (msgInfo.UserStatus)
						{
							case UserStatusEnum.uszRead :
								return @"images\document.gif";
							case UserStatusEnum.uszNew :
							case UserStatusEnum.uszReceived :
								return @"images\newfax.gif";
							default:
								ApplicationLog.WriteWarning("Illegal message user status (2)");
								ApplicationLog.WriteTrace(msgInfo.UserStatus.ToString());
								return string.Empty;
						}
					}
					else 
						return "images\\ok.gif";

				// Sending
				case StatusEnum.szSending :
					return @"images\sending.gif";

				// Accepted or Sent
				case StatusEnum.szAccepted :
				case StatusEnum.szSent :
					return @"images\remote.gif";

				default:
					ApplicationLog.WriteWarning("Illegal message status");
					ApplicationLog.WriteTrace(msgInfo.Status.ToString());
					return string.Empty;
			}
		}

		/// <summary>
		/// Follows GetIconFromStatus but returns resource keys, with finer splits: adding and
		/// converting get separate keys, as do accepted and sent.
		/// </summary>
		public static string GetResourceNameFromStatus(MessageInfo msgInfo, BrirelixFolder folder)
		{

			switch (msgInfo.Status)
			{
					// Aborting
				case StatusEnum.szAborting :
					return "AbortSts";

					// Adding 
				case StatusEnum.szAdding :
					return "AddSts";

					// Converting
				case StatusEnum.szConverting :
					return "ConvSts";

					// Connecting
				case StatusEnum.szConnecting :
					return "ConnSts";

					// Waiting or retry waiting
				case StatusEnum.szWaiting :
				case StatusEnum.szRetryWaiting :
					return "WaitSts";

					// Held, preview or quote
				case StatusEnum.szHeld :
					// Unlike the icon method, every non-preview user status maps to HeldSts with
					// no warning.
					return msgInfo.UserStatus == UserStatusEnum.uszPreview ? "PrevSts" : "HeldSts";

					// Receiving
				case StatusEnum.szReceiving :
					return "RecvSts";

					// Failed or retry failed
				case StatusEnum.szFailed :
				case StatusEnum.szRetryFailed :
					return "FailSts";

					// OK or warning
				case StatusEnum.szOK :
				case StatusEnum.szWarning :
					// Only the folder matters here, so new and read Inbox faxes both give RecdSts.
					return folder == BrirelixFolder.Inbox ? "RecdSts" : "OKSts";

					// Sending
				case StatusEnum.szSending :
					return "SendSts";

					// Accepted
				case StatusEnum.szAccepted :
					return "AccSts";

					// Sent
				case StatusEnum.szSent :
					return "SubSts";

				default:
					ApplicationLog.WriteWarning("Illegal message status");
					ApplicationLog.WriteTrace(msgInfo.Status.ToString());
					return string.Empty;
			}
		}

		public static string GetResourceNameFromEvent(EventEnum evt)
		{
			switch (evt)
			{
					// Receive error
				case EventEnum.szRecdError :
					return "RcdErrEvt";

					// Receive OK
				case EventEnum.szRecdOK :
					return "RcdOKEvt";
	
					// Routing accepted
				case EventEnum.szRouteAccepted :
					return "RouteAccEvt";
	
					// Routing error
				case EventEnum.szRouteError :
					return "RouteErrEvt";
	
					// Routing sent
				case EventEnum.szRouteSubmitted :
					return "RouteSubEvt";
	
					// Scan error
				case EventEnum.szScanError :
					return "ScanErrEvt";
	
					// Scan OK
				case EventEnum.szScanOk :
					return "ScanOKEvt";
	
					// Send warning
				case EventEnum.szSendWarning :
					return "SentWarnEvt";
	
					// Send OK
				case EventEnum.szSentOK :
					return "SentOKEvt";
	
					// Send error
				case EventEnum.szSentError :
					return "SentErrEvt";

				default:
					ApplicationLog.WriteWarning("Illegal event enum");
					ApplicationLog.WriteTrace(evt.ToString()); 
					return string.Empty;
			}
		}

		/// <summary>
		/// Looks the fax up by position nFax in the folder's message list. Any exception from the
		/// index, the as-cast returning null, or the info read is traced and returns an empty
		/// string.
		/// </summary>
		public static string GetFaxFilename(UserSession zfUS, BrirelixFolder folder, int nFax)
		{

			// Determine which Brirelix folder to obtain the image from
			Messages zfMsgs;
			switch (folder)
			{
				case BrirelixFolder.Inbox:
					zfMsgs = zfUS.Inbox.GetMsgList();
					break;
				case BrirelixFolder.Outbox:
					zfMsgs = zfUS.Outbox.GetMsgList();
					break;
				// A value outside the enum, such as (BrirelixFolder)5, is logged with its number
				// and thrown as ArgumentException.
				default:						
					ArgumentException eExc = new ArgumentException();
					ApplicationLog.WriteError(ApplicationLog.FormatException(eExc, "Illegal Brirelix folder: " + ((Int32) folder).ToString()));
					throw eExc;
			}

			// Try to obtain the filename
			string strImageFile = string.Empty;
			try
			{
				strImageFile = (zfMsgs[nFax] as Msg).GetMsgInfo().ImageFilePath;
			}
			catch (Exception eExc)
			{
				ApplicationLog.WriteTrace(ApplicationLog.FormatException(eExc, "Failed to find image (" + nFax.ToString() + ")"));
				return string.Empty;
			}

			return strImageFile;

		}

		/// <summary>
		/// Finds the message by strBody. The lookup and the as-cast sit outside the try, so their
		/// exceptions reach the caller; only reading ImageFilePath is caught.
		/// </summary>
		public static string GetFaxFilename(UserSession zfUS, BrirelixFolder folder, string strBody)
		{

			// Determine which Brirelix folder to obtain the image from
			MessageInfo zfMsgInfo;
			switch (folder)
			{
				case BrirelixFolder.Inbox:
					zfMsgInfo = (zfUS.Inbox.GetMsg(strBody) as Msg).GetMsgInfo();
					break;
				case BrirelixFolder.Outbox:
					zfMsgInfo = (zfUS.Outbox.GetMsg(strBody) as Msg).GetMsgInfo();
					break;
				default:						
					ArgumentException eExc = new ArgumentException();
					ApplicationLog.WriteError(ApplicationLog.FormatException(eExc, "Illegal Brirelix folder: " + ((Int32) folder).ToString()));
					throw eExc;
			}

			// Try to obtain the filename
			string strImageFile = string.Empty;
			try
			{
				strImageFile = zfMsgInfo.ImageFilePath;
			}
			catch (Exception eExc)
			{
				ApplicationLog.WriteTrace(ApplicationLog.FormatException(eExc, "Failed to find image (" + strBody + ")"));
				return string.Empty;
			}

			return strImageFile;

		}

		public static System.Runtime.InteropServices.UCOMIStream GetFaxStream(UserSession zfUS, BrirelixFolder folder, string strBody)
		{

			// Determine which Brirelix folder to obtain the image from
			MessageInfo zfMsgInfo;
			switch (folder)
			{
				case BrirelixFolder.Inbox:
					zfMsgInfo = (zfUS.Inbox.GetMsg(strBody) as Msg).GetMsgInfo();
					break;
				case BrirelixFolder.Outbox:
					zfMsgInfo = (zfUS.Outbox.GetMsg(strBody) as Msg).GetMsgInfo();
					break;
				default:						
					ArgumentException eExc = new ArgumentException();
					ApplicationLog.WriteError(ApplicationLog.FormatException(eExc, "Illegal Brirelix folder: " + ((Int32) folder).ToString()));
					throw eExc;
			}

			// Obtain the image stream
			UCOMIStream zfStream = (UCOMIStream)zfMsgInfo.ImageStream;

			return zfStream;

		}

		/// <summary>
		/// Strips one leading "to:" or "from:". The match is made on a lowered copy, but the text
		/// is cut from the original, so "TO:  Sales" gives "Sales" with its casing kept. A null
		/// argument throws on ToLower.
		/// </summary>
		public static string TrimComment(string strTo)
		{

			string strNewTo = strTo.ToLower();
			if (strNewTo.StartsWith("to:"))
				return strTo.Substring("to:".Length).TrimStart();
			if (strNewTo.StartsWith("from:"))
				return strTo.Substring("from:".Length).TrimStart();
			return strTo;

		}

		public static string GetExchangeAlias(UserSession zfUserSession, string strUserName)
		{

			string strResult = string.Empty;
			
			// Attempt to detemine the user's Exchange Alias
			try
			{
				MailInfo zfMailInfo = zfUserSession.MailInfo;
				// Exchange mail system
				if (zfMailInfo.Type == 1)
				{
					string address = zfMailInfo.Address;
					int start = address.IndexOf('[');
					// Searching from start + 1 finds a ']' after the '['. With no '[', start is -1
					// and the check below rejects the pair.
					int end = address.IndexOf(']', start + 1);
					if (start > -1 && end > -1)
					{
						strResult = address.Substring(start+1, end - start - 1);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged, so the method still returns the fallback.
				ApplicationLog.WriteInfo(
					"Error determining Exchange Alias: " + ex.Message);
			}

			// if the exchange alias could not be determined, 
			// instead use the current user's name, having recovered the account part
			if (strResult == string.Empty)
			{
				strResult = strUserName;
				int nPos = strResult.IndexOf("\\");
				if (nPos >= 0) 
					strResult = strResult.Substring(nPos+1);
			}

			return strResult;
		}

		#endregion

	}

}
