/*
 * Immutable holder whose values are all set once in the constructor: an AuthenticationResult, a
 * separate server expiration date, and the ServerAdAzureConfig passed with them.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
  public class TokenWrapper
  {
    public TokenWrapper(DateTime serverExpirationDate, AuthenticationResult authenticationResult, ServerAdAzureConfig serverAdAzureConfig)
    {
      ServerExpirationDate = serverExpirationDate;
      AuthenticationResult = authenticationResult;
      this.serverAdAzureConfig = serverAdAzureConfig;
    }

    public AuthenticationResult AuthenticationResult { get; }
    public DateTime ServerExpirationDate { get; }
    public ServerAdAzureConfig serverAdAzureConfig { get; }
  }
}
