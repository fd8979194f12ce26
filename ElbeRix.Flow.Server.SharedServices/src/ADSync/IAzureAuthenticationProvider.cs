/*
 * Graph authentication provider that also reports whether its configuration is valid.
 */
using Microsoft.Graph;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAzureAuthenticationProvider : IAuthenticationProvider
	{
		bool HasOkConfig();
	}
}
