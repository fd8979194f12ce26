/*
 * Carries the site URL, domain, user and password into the API classes; attributes mark which
 * properties hold the username and password.
 */
namespace ElbeRix.Flow.Connector.SharePoint
{
	using ApiConnector;

	public class SharePointCredentials
	{
		public string Domain
		{
			get;
			set;
		}

		[ApiPassword]
		public string Password
		{
			get;
			set;
		}

		public string Url
		{
			get;
			set;
		}

		[ApiUsername]
		public string User
		{
			get;
			set;
		}
	}
}
