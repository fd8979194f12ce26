using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the external OAuth token exchange calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IExternalTokenExchangeService
    {
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> ExchangeCode(SharedExternalAuthenticationExchangeRequest exchangeRequest);
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> RefreshToken(SharedExternalRefreshExchangeRequest exchangeRequest);
    }
}
