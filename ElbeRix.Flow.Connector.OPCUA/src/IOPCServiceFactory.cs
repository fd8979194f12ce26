using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Encapsulates the creation of an <see cref="IOPCService"/>.
    /// </summary>
    internal interface IOPCServiceFactory
    {
        /// <summary>
        /// Prepares an <see cref="IOPCService"/>.
        /// </summary>
        /// <param name="sessionConfiguration">
        /// Install a session prepared by the user.<br/>
        /// By providing a SessionTag and a valid data pair for the KeepAlive and TimeOut parameters a <see cref="ISession"/>-object compatible
        /// <see cref="ISession"/> is injected into the OPCUAConfiguration and the <see cref="IOPCService"/> sessions will be cached by this general
        /// sessionTag and kept open until its timeout was reached.<br/>
        /// Valid Session tags that will be cached by the seasionconfiguration injected as ISession instances are while using the IService.Connect: Session, ImpersonificationSession, LiveSubscriptionSession, HistoricalSubscriptionSession, Subscriptions.<br/>
        /// Providing loaded Session-objects or session-cache settings will cause the service to not create new sessions for the Tags, instead previously created cached sessions will be validated and reused.
        /// The sessions are cached in a static variable and shared with every isolated instance of the OPCService-class.<br/>
        /// When providing a SessionTag without KeepAlive and TimeOut values nothing at all will be cached and the session will be killed by the garbage collector on its own.<br/>
        /// When providing CertificatePasswords the intergrated certificates will be retrieved, while valid certificate objects are supplied the Opc.NET lib is going to silently fail.<br/>
        /// When the system is running in a way to use automated procedures and is providing the certificates as properly signed without a password needed to use them then the whole password retrieval can be bypassed by simply not providing them within the configuration.
        /// </param>
        /// <returns>
        /// A prepared <see cref="IOPCService"/>.
        /// </returns>
        IOPCService GetOPCService(SessionConfiguration sessionConfiguration);
    }
}
