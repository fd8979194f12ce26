/*
 * Base class for async handlers that need authentication. It reads the sitting key from the
 * request headers and validates it with the authentication service. It then applies, in order, a
 * concurrent-session cap for "Customer test" licenses, the handler's minimum access level and, for
 * users above User level, an optional local-network restriction. Each check returns null on
 * success, or a FlowServerFailure for the first rule that fails, and hands the sitting back
 * through an out parameter. A separate check validates the shared secret header. Subclasses set
 * the required level through the constructor and may override the session-cap test, which by
 * default never reports a limit.
 */
using System;
using System.Security.Authentication;
using System.Web;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.API.RequestAnalyze;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncAuthenticatedHandler<TResult> : AsyncBaseHandler<TResult>
    {
        /// <summary>
        /// Minimum level a caller must hold. It is compared with the user's level by enum order, so
        /// a lower underlying value means less access.
        /// </summary>
        private readonly SharedAccessLevel requiredAccessLevel;

        protected AsyncAuthenticatedHandler(SharedAccessLevel requiredAccessLevel)
        {
            this.requiredAccessLevel = requiredAccessLevel;
        }

        /// <summary>
        /// Consulted only for "Customer test" licenses. The base version returns false, so the cap
        /// takes effect only where a subclass overrides it.
        /// </summary>
        public virtual bool IsConcurrentSessionLimitReached(IConcurrentSessionEntries concurrentSessionEntries, Guid sessionKey, string user) => false;

        public virtual FlowServerFailure CheckSittingAndAccessLevel(HttpContextBase context, out ServerSitting sitting)
        {
            // GetSittingKey throws AuthenticationException when the SITTING_KEY header is absent,
            // rather than returning a failure.
            var sittingKey = context.Request.Headers.GetSittingKey();
            var appContext = context.GetAppContext();
            var sittingValidationResult = appContext.MotherShip.AuthenticateService.ValidateSittingKey(sittingKey, out sitting, out ServerUser serverUser);

            var license = appContext.MotherShip.ServerLicense;

            switch (sittingValidationResult)
            {
                case SittingValidationResult.InactiveSitting:
                    return ServerFailure.InactiveSittingFailure();
                case SittingValidationResult.InvalidSitting:
                    return ServerFailure.InvalidSittingFailure();
                case SittingValidationResult.ValidSitting:
                // ValidSitting and any other result fall through to the remaining checks.
                default:
                    break;
            }

            if (license != null &&
                license.LicenseType == "Customer test" &&
                IsConcurrentSessionLimitReached(context.GetAppContext().MotherShip.ConcurrentSessionEntries, sitting.Session.SessionKey, serverUser.Login))
            {
                return ServerFailure.ConcurrentSessionLimitReached();
            }

            if (serverUser.AccessLevel < requiredAccessLevel)
            {
                appContext.MotherShip.Logger.LogWarning("Access denied for user {0}", serverUser.Login);
                return ServerFailure.AccessDenied(serverUser.Login);
            }

            // Callers at exactly User level skip the network restriction below; only higher levels
            // can reach it.
            if (serverUser.AccessLevel == SharedAccessLevel.User)
            {
                return null;
            }

            //Block flowstudio operations outside local network
            if (!context.GetAppContext().MotherShip.ServerConfiguration.BlockFlowStudioRequestsOutsideLocalNetwork)
            {
                return null;
            }

            var requestAnalyzer = new RequestAnalyzer();

            // Requests the analyzer judges internal pass; any other request is refused with a
            // network-restriction failure.
            if (requestAnalyzer.IsInternalNetworkRequest(context?.Request, context.GetAppContext().MotherShip.ServerConfiguration))
            {
                return null;
            }

            appContext.MotherShip.Logger.LogWarning("Access denied due to network restrictions for user {0}", serverUser.Login);
            return ServerFailure.AccessDeniedDueToNetworkRestrictions(serverUser.Login);
        }

        public virtual FlowServerFailure CheckCommonSecret(HttpContextBase context)
        {
            // Throws AuthenticationException if SECRET_TOKEN is missing. An empty header value
            // becomes an empty string and still goes to validation.
            var secretToken = context.Request.Headers.GetSecretToken();
            var appContext = context.GetAppContext();

            var validation = appContext.MotherShip.AuthenticateService.ValidateCommonSecret(secretToken);
            if (!validation)
            {
                return new FlowServerFailure { Reason = FlowServerFailureReason.InvalidCommonSecret };
            }

            return null;
        }
    }
}
