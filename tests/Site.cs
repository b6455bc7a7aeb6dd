/*
 * Starts the site for a fixture and gives tests a browser to drive it. Site copies the demo data
 * into a new temp folder, picks a free loopback port, launches serve.sh with both, and polls the
 * test page until it answers; Dispose stops the process and deletes the folder. Browser keeps one
 * session's cookies, credentials, language header and last page. It turns postbacks into form
 * posts built from that page's hidden fields. Every request is built by Request, and all but
 * GetBytes go through Send, which follows redirects itself and records the status, URL and HTML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Brirelix.Tests
{
	/// <summary>
	/// Starts the site through serve.sh on a free loopback port with its own copy of the demo
	/// data, and drives it over HTTP with basic authentication as a browser would.
	/// </summary>
	public class Site : IDisposable
	{
		/// <summary>
		/// Resolves to four levels above the test binaries' folder, where serve.sh, stubs/data and
		/// the web root folder are looked up.
		/// </summary>
		public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

		public readonly string Data;
		public readonly int Port;
		private Process serve;

		/// <summary>
		/// Copies every file under stubs/data into a new, uniquely named temp folder, keeping
		/// relative paths; for example source/Users/u/IN/a.tif lands at dir/Users/u/IN/a.tif. Both
		/// fixtures and the helper tests call this, so each gets data it may change.
		/// </summary>
		public static string CopyData()
		{
			string dir = Path.Combine(Path.GetTempPath(), "brirelix-test-" + Guid.NewGuid().ToString("N"));
			string source = Path.Combine(Root, "stubs", "data");
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				// Substring strips the source prefix but keeps the leading separator, so plain
				// concatenation gives the target path.
				string target = dir + file.Substring(source.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			return dir;
		}

		/// <summary>
		/// The default fixture serves the web root as serve.sh finds it.
		/// </summary>
		public Site() : this(null) {}

		/// <summary>
		/// With settings, a copy of the web root whose Web.config has those values is served.
		/// </summary>
		protected Site(IDictionary<string, string> settings)
		{
			Data = CopyData();
			// Binding to port 0 lets the OS choose a free port; the listener is stopped at once so
			// that serve.sh can bind the same number.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();

			// The arguments are the script path, the port and the data folder, with each path
			// quoted in case it contains spaces.
			ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "serve.sh") + "\" " + Port + " \"" + Data + "\"");
			psi.UseShellExecute = false;
			if (settings != null)
			{
				string webroot = Path.Combine(Data, "web");
				// The web root is copied into the data folder, so Dispose removes it too and tests
				// can add pages to it.
				Process.Start("cp", "-r \"" + Path.Combine(Root, "Brirelix") + "\" \"" + webroot + "\"").WaitForExit();
				string config = File.ReadAllText(Path.Combine(webroot, "Web.config"));
				foreach (KeyValuePair<string, string> setting in settings)
					config = Regex.Replace(config, "key=\"" + Regex.Escape(setting.Key) + "\" value=\"[^\"]*\"", "key=\"" + setting.Key + "\" value=\"" + setting.Value + "\"");
				File.WriteAllText(Path.Combine(webroot, "Web.config"), config);
				// Tells serve.sh to serve this copy instead of the default web root.
				psi.EnvironmentVariables["WEBROOT"] = webroot;
			}
			serve = Process.Start(psi);
			// Polls up to 120 times, one second apart (about two minutes), until the test page
			// answers with its user label.
			for (int i = 0; i < 120; i++)
			{
				try
				{
					// A refused connection throws a WebException, which is swallowed while the
					// server starts; an HTTP error status is returned by Send rather than thrown,
					// and also just waits for the next try.
					if (new Browser(this, "alice", "alice-fax").Get("Test.aspx").Contains("lblUser"))
						return;
				}
				catch (WebException)
				{
				}
				Thread.Sleep(1000);
			}
			// Reached when no attempt found the label.
			throw new TimeoutException("The site did not start");
		}

		public void Dispose()
		{
			// Sends SIGTERM through kill so that serve.sh can shut down, then waits up to 20
			// seconds before the folder is deleted.
			Process.Start("kill", "-TERM " + serve.Id).WaitForExit();
			serve.WaitForExit(20000);
			// Deletes the copied data, including the web root copy when there is one.
			Directory.Delete(Data, true);
		}
	}

	/// <summary>
	/// One browser session: cookies, the last page's form fields, and postbacks.
	/// </summary>
	public class Browser
	{
		private readonly Site site;
		private readonly string auth;
		public readonly CookieContainer Cookies = new CookieContainer();
		/// <summary>
		/// Sent with every request; tests change it to choose a language.
		/// </summary>
		public string AcceptLanguage = "en-US";
		/// <summary>
		/// Html and Url hold the last page and its address; PostBack and PostFile post to Url with
		/// the hidden fields from Html, and tests may set both to return to an earlier page.
		/// </summary>
		public string Html;
		public Uri Url;
		/// <summary>
		/// Set only by Send, so GetBytes leaves it unchanged.
		/// </summary>
		public HttpStatusCode Status;

		public Browser(Site site, string user, string password)
		{
			this.site = site;
			// Basic credentials are computed once, as base64 of "user:password" in UTF-8, and sent
			// with every request.
			auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
		}

		public string Get(string page)
		{
			return Send(Request(page, "GET"), null);
		}

		/// <summary>
		/// Returns the raw body without decoding, follows no redirect, and leaves Html, Url and
		/// Status as they were; an error status throws a WebException.
		/// </summary>
		public byte[] GetBytes(string page)
		{
			using (HttpWebResponse response = (HttpWebResponse) Request(page, "GET").GetResponse())
			using (MemoryStream ms = new MemoryStream())
			{
				response.GetResponseStream().CopyTo(ms);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Posts the current page's form back: its hidden fields, then the given fields, the event
		/// target ("" for none) and, for an image button, its click position.
		/// </summary>
		public string PostBack(string target, params string[] fields)
		{
			// Starts from the hidden fields of the current page, so Html must hold a page with a
			// form.
			Dictionary<string, string> form = HiddenFields();
			// Fields come as name/value pairs, so four items give two fields; a trailing odd name
			// has no value and is skipped.
			for (int i = 0; i + 1 < fields.Length; i += 2)
				form[fields[i]] = fields[i + 1];
			// An image button is posted as a click at (4, 4) under name.x and name.y, and the
			// page's own __EVENTTARGET is left as it was.
			if (target.Contains("ibtn"))
			{
				form[target + ".x"] = "4";
				form[target + ".y"] = "4";
			}
			else
				form["__EVENTTARGET"] = target;
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> field in form)
				body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value)).Append('&');
			// Posts to the current page's path and query, as the form's action would.
			HttpWebRequest request = Request(Url.PathAndQuery.TrimStart('/'), "POST");
			request.ContentType = "application/x-www-form-urlencoded";
			return Send(request, Encoding.UTF8.GetBytes(body.ToString()));
		}

		/// <summary>
		/// Posts the current page's form as multipart, with one file in the named field.
		/// </summary>
		public string PostFile(string target, string field, string fileName, byte[] content)
		{
			// A random boundary, which the field values and the file bytes must not contain.
			string boundary = "----brirelix" + Guid.NewGuid().ToString("N");
			MemoryStream body = new MemoryStream();
			Action<string> write = delegate(string s) { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
			Dictionary<string, string> form = HiddenFields();
			// The event target is always set here, with no special handling for image buttons.
			form["__EVENTTARGET"] = target;
			foreach (KeyValuePair<string, string> f in form)
				write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
			// The file part follows all the hidden fields and carries the given name and a generic
			// binary type.
			write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
			body.Write(content, 0, content.Length);
			// The closing boundary needs its own leading CRLF, because the file bytes end without
			// one.
			write("\r\n--" + boundary + "--\r\n");
			HttpWebRequest request = Request(Url.PathAndQuery.TrimStart('/'), "POST");
			request.ContentType = "multipart/form-data; boundary=" + boundary;
			return Send(request, body.ToArray());
		}

		private Dictionary<string, string> HiddenFields()
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Matches only hidden inputs written with type, name, id and value in that order;
			// values are HTML-decoded here because they are URL-encoded again when posted.
			foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			return form;
		}

		private HttpWebRequest Request(string page, string method)
		{
			// Every page is addressed on loopback at the fixture's port, and page may include a
			// query string.
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create("http://127.0.0.1:" + site.Port + "/" + page);
			request.Method = method;
			request.Headers["Authorization"] = auth;
			request.Headers["Accept-Language"] = AcceptLanguage;
			request.CookieContainer = Cookies;
			// A two-minute timeout, given in milliseconds.
			request.Timeout = 120000;
			// Send follows redirects itself so that every hop keeps the Authorization header.
			request.AllowAutoRedirect = false;
			return request;
		}

		private string Send(HttpWebRequest request, byte[] body)
		{
			// A null body means a GET with no request stream.
			if (body != null)
			{
				using (Stream s = request.GetRequestStream())
					s.Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse) request.GetResponse();
			}
			catch (WebException e)
			{
				// No response means the request got no answer at all, such as a refused
				// connection, and the exception propagates; an HTTP error status is read like a
				// success.
				if (e.Response == null)
					throw;
				response = (HttpWebResponse) e.Response;
			}
			// Followed here, since a followed redirect would drop the credentials.
			if ((int) response.StatusCode / 100 == 3)
			{
				// Any 3xx status counts as a redirect (302 / 100 = 3); Location is resolved
				// against the response URL and fetched by GET, recursively until a response is not
				// a redirect.
				Uri location = new Uri(response.ResponseUri, response.Headers["Location"]);
				response.Close();
				return Get(location.PathAndQuery.TrimStart('/'));
			}
			// Decoded as a browser does: by the charset the response names, else Latin-1.
			Match charset = Regex.Match(response.ContentType ?? "", "charset=\"?([^;\"]+)", RegexOptions.IgnoreCase);
			// For example "text/html; charset=utf-8" gives utf-8; a quoted charset is read as
			// well.
			Encoding encoding = charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : Encoding.GetEncoding("ISO-8859-1");
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
			{
				// Status, Url and Html are updated together, and only for a final, non-redirect
				// response.
				Status = response.StatusCode;
				Url = response.ResponseUri;
				Html = reader.ReadToEnd();
				return Html;
			}
		}
	}
}
