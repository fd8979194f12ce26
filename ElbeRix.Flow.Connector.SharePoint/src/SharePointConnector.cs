/*
 * Registers SharePoint as an assembly-based connector. API methods are discovered in this
 * assembly, and their classes are constructed with a SharePointCredentials built from the
 * connector configuration. The connector also checks a user and password against the configured
 * site. It removes the password before configuration is exported as JSON.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;

using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint
{
	[DisplayName("Microsoft SharePoint 2013")]
	[Description("The SharePoint 2013 connector can be used to integrate with various apps in SharePoint 2013." )]
	public class SharePointConnector : AssemblyApiConnector<SharePointConnectorConfiguration>
	{
		public SharePointConnector()
		{
			IconService = new SharePointIconService();
		}

		public override IIconService IconService
		{
			get;
		}

		public override void ConfigureApiSource()
		{
			// Reads ConnectorConfiguration at call time, so the configuration must be in place
			// first. The credentials object built here keeps the strings it was given and does not
			// see later reassignments.
			ApiSource = new AssemblyApiSource(Assembly.GetExecutingAssembly())
			{
				MethodSelectionPredicate = AssemblyApiSource.MethodSelectionPredicates.ApiMethodSelectionPredicate,
				CtorArguments = new object[]
					{
						new SharePointCredentials
						{
							Domain = ConnectorConfiguration.Domain,
							User = ConnectorConfiguration.User,
							Password = ConnectorConfiguration.Password,
							Url = ConnectorConfiguration.URL,
						}
					}
			};
		}

		/// <summary>
		/// Uses the supplied user and password together with the configured domain and URL, and
		/// returns true once a query loading the site's Web succeeds. Any exception yields false,
		/// whether from a malformed URL, the network or rejected credentials, so the cause is not
		/// reported.
		/// </summary>
		public override bool TestCredentials(string user, string password)
		{
			try
			{
				using (ClientContext context = new ClientContext(ConnectorConfiguration.URL))
				{
					context.Credentials = new NetworkCredential(user, password, ConnectorConfiguration.Domain);
					context.Load(context.Web);
					context.ExecuteQuery();
					return true;
				}
			}
			catch
			{
				return false;
			}
		}

		public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
		{
			// Changes and returns the caller's own dictionary. If no Password key is present,
			// Remove does nothing.
			configuration.Remove("Password");
			return configuration;
		}
	}
}
