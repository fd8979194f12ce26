/*
 * Fetches this server's pin code from the remote service at the home address, using the public
 * server address. The pin is cached after the first success. Until then, each call builds a new
 * wrapper, returns an empty string when the service is offline, and returns the failure's error
 * text when the request fails.
 */
using ElbeRix.Flow.Home.Client.PinCode;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Server.SharedServices.PineCode
{
    public class PineCodeService
    {
        private readonly string _flowHomeAddress;
        private readonly string _publicServerAddress;
        private readonly bool _explicitPinCodeException;
        private readonly ILogger _logger;
        private string _serverPineCode;

        public PineCodeService(string flowHomeAddress, string publicServerAddress, bool explicitPinCodeException, ILogger logger)
        {
            _flowHomeAddress = flowHomeAddress;
            _publicServerAddress = publicServerAddress;
            _explicitPinCodeException = explicitPinCodeException;
            _logger = logger;
        }
        public string GetPinCode()
        {
            // Only a non-empty pin counts as cached, so failures and empty replies are retried on
            // the next call.
            if (!string.IsNullOrEmpty(_serverPineCode))
            {
                return _serverPineCode;
            }

            var remotePineCodeWrapper = new RemotePineCodeWrapper(_flowHomeAddress, _logger);
            if (!remotePineCodeWrapper.IsPineCodeServiceOnline())
            {
                return string.Empty;
            }

            var serverPinResult = remotePineCodeWrapper.GetServerPin(_publicServerAddress, _explicitPinCodeException);
            if(!serverPinResult.IsSuccess)
            {
                // The error message is returned in place of the pin and is not cached.
                return serverPinResult.Failure.Error;
            }

            _serverPineCode = serverPinResult.Result.PineCode;
            return _serverPineCode;
        }
    }
}
