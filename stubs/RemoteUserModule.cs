// Stand-in for IIS Windows authentication: nginx checks the password (auth_basic) and hands the
// user name over as REMOTE_USER; this module makes HttpContext.User from it for each request.
using System;
using System.Security.Principal;
using System.Web;

namespace Brirelix.Stubs
{
	public class RemoteUserModule : IHttpModule
	{
		public void Init(HttpApplication application)
		{
			application.AuthenticateRequest += new EventHandler(OnAuthenticateRequest);
		}

		public void Dispose()
		{
		}

		private void OnAuthenticateRequest(object sender, EventArgs e)
		{
			HttpContext context = ((HttpApplication) sender).Context;
			HttpWorkerRequest worker = (HttpWorkerRequest) ((IServiceProvider) context).GetService(typeof(HttpWorkerRequest));
			string strUser = worker.GetServerVariable("REMOTE_USER");
			if (strUser != null && strUser != string.Empty)
				context.User = new GenericPrincipal(new GenericIdentity(strUser, "Basic"), new string[0]);
		}
	}
}
