using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the ExternalTokenExchange calls, implemented by the server and called by its clients.</summary>
    public interface IExternalTokenExchangeService
    {
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> ExchangeCode(SharedExternalAuthenticationExchangeRequest exchangeRequest);
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> RefreshToken(SharedExternalRefreshExchangeRequest exchangeRequest);
    }
}
