/*
 * Client for FlowHome's pin code service, built on FlowHomeRemoteClient. It checks whether the
 * service answers, and it requests the pin code for a public server address. The arguments are
 * wrapped in ServerPineCodeRequest and the answer is read back as ServerPineCode.
 */
using Elberix.FlowHome.Flow.Contract.Communication;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Home.Client.PinCode
{
    /// <summary>Asks FlowHome (the licence/installation server) for the pin code of a public server address.</summary>
    public class RemotePineCodeWrapper : FlowHomeRemoteClient
    {
        public RemotePineCodeWrapper(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        /// <summary>
        /// Only the response's IsSuccess counts here; the bool payload is not read, and an empty
        /// object is posted as the argument.
        /// </summary>
        public bool IsPineCodeServiceOnline() => Post<bool>("IsPineCodeServiceOnline", new object()).IsSuccess;

        /// <summary>
        /// Both arguments travel in one ServerPineCodeRequest under the operation name
        /// "GetServerPin".
        /// </summary>
        public FlowHomeResponse<ServerPineCode> GetServerPin(string publicServerAddress, bool explicitPinCodeException)
            => Post<ServerPineCode>("GetServerPin", new ServerPineCodeRequest { PublicServerAddress = publicServerAddress, ExplicitPinCodeException = explicitPinCodeException });
    }

    public class ServerPineCodeRequest
    {
        public string PublicServerAddress { get; set; }
        public bool ExplicitPinCodeException { get; set; }
    }

    public class ServerPineCode
    {
        public string PineCode { get; set; }
    }
}
