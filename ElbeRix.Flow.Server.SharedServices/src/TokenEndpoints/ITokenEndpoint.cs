/*
 * Checks asynchronously whether a user name and flow credential are valid.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public interface ITokenEndpoint
	{
		Task<bool> ValidateCredentials(string userName, SharedFlowCredential flowCredential);
	}
}
