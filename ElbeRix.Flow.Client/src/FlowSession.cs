/*
 * Holds a signed-in sitting and sets how calls made for it report failures. FlowSession wraps the
 * SharedSession returned by a login through FlowServerContact. Its TakeSession and LogOut go back
 * through that contact's Call, so they throw on failure. ServerBusState applies a softer policy.
 * It records whether the server was last reachable, sends sitting-loss failures to SittingLost and
 * other failures to PromptError, and returns default(T) when someone dealt with the failure.
 * ServerErrorTranslationBus wraps one fixed server object, always throws, and passes an optional
 * time measurement to each call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// A signed-in sitting on a Flow server.
    /// </summary>
    public interface IFlowSession
    {
        FlowClient FlowClient { get; }
        FlowServerContact FlowServerContact { get; }
        SharedSession Session { get; }
        Guid SittingKey { get; }
        Guid SessionKey { get; }
        string Login { get; }
        string UserFullName { get; }
        IEnumerable<string> AllUserRoles { get; }
        ServerFailureTranslations Translations { get; }
        SharedOpenIdAuthenticationInfo OpenIdAuthenticationInfo { get; }
        void SetOpenIdAuthenticationInfo(SharedOpenIdAuthenticationInfo info);
        Task<bool> TakeSession();
        Task LogOut();
    }

    /// <summary>
    /// Contact and session must not be null; the keys, login and user data are read from Session on
    /// each access.
    /// </summary>
    public class FlowSession : IFlowSession
    {
        public FlowSession(FlowServerContact contact, SharedSession session)
        {
            FlowServerContact = contact ?? throw new ArgumentNullException(nameof(contact));
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public FlowClient FlowClient => FlowServerContact.FlowClient;
        public FlowServerContact FlowServerContact { get; }
        public SharedSession Session { get; }
        public Guid SittingKey => Session.SittingKey;
        public Guid SessionKey => Session.SessionKey;
        public string Login => Session.Login;
        public string UserFullName => Session.UserFullName;
        /// <summary>
        /// Null roles from the server become a new empty list on each read.
        /// </summary>
        public IEnumerable<string> AllUserRoles => Session.AllUserRoles ?? new List<string>();
        public ServerFailureTranslations Translations => FlowServerContact.Translations;
        /// <summary>
        /// Null until SetOpenIdAuthenticationInfo sets it; nothing else in this class writes it.
        /// </summary>
        public SharedOpenIdAuthenticationInfo OpenIdAuthenticationInfo { get; private set; }

        public void SetOpenIdAuthenticationInfo(SharedOpenIdAuthenticationInfo info)
        {
            OpenIdAuthenticationInfo = info;
        }

        /// <summary>Makes this sitting the active one of the session again (after a login elsewhere).</summary>
        public async Task<bool> TakeSession()
            => await FlowServerContact.Call(server => server.TakeSession(SessionKey, SittingKey)).ConfigureAwait(false) ?? false;

        /// <summary>
        /// Any server or transport failure surfaces as an exception from the returned task.
        /// </summary>
        public Task LogOut() => FlowServerContact.Call(server => server.LogOut(SessionKey, SittingKey));
    }

    /// <summary>
    /// State of the connection to the server as the sessions see it, and where their failures are reported:
    /// <see cref="PromptError"/> lets the user interface show a failure; when nobody handles it, the call throws it.
    /// </summary>
    public class ServerBusState
    {
        /// <summary>
        /// Turns server failures into user-message exceptions for Report.
        /// </summary>
        private readonly ServerFailureTranslations translations;

        public ServerBusState(ServerFailureTranslations translations)
        {
            this.translations = translations;
        }

        /// <summary>True after a call could not reach the server, until a call gets through again.</summary>
        public bool Offline { get; private set; }

        /// <summary>
        /// UserInteractionEventArgs.Handled starts as true, so a handler that changes nothing
        /// counts as handled and the call returns default; to make the call throw, the handler has
        /// to set it to false.
        /// </summary>
        public event Action<FlowClientUserMessageException, UserInteractionEventArgs> PromptError;

        /// <summary>Raised (instead of <see cref="PromptError"/>) when the server no longer accepts the sitting.</summary>
        public event Action<FlowClientUserMessageException> SittingLost;

        /// <summary>
        /// Other exceptions thrown by the call pass through unreported and leave Offline unchanged.
        /// </summary>
        public async Task<T> Call<T>(Func<Task<FlowServerResponse<T>>> call)
        {
            FlowServerResponse<T> response;
            try
            {
                response = await call().ConfigureAwait(false);
            }
            catch (RemoteChannelException e)
            {
                Offline = true;
                return Report<T>(new FlowClientUserMessageException(e.Message, e));
            }

            // Any response, even a failure, proves the server was reached, so Offline is cleared
            // before the failure is reported.
            Offline = false;
            return response.IsFailure ? Report<T>(translations.ToException(response.Failure)) : response.Result;
        }

        /// <summary>
        /// The awaited void response is used as a FlowServerResponse&lt;string&gt;, so the same
        /// offline tracking and reporting apply and the string result is dropped.
        /// </summary>
        public async Task Call(Func<Task<FlowServerVoidResponse>> call)
            => await Call<string>(async () => await call().ConfigureAwait(false)).ConfigureAwait(false);

        /// <summary>
        /// Order matters: inactive or invalid sitting failures go only to SittingLost when it has
        /// subscribers. An InactiveSitting failure with no SittingLost subscriber falls through to
        /// PromptError, and with no PromptError handler either it is thrown.
        /// </summary>
        private T Report<T>(FlowClientUserMessageException exception)
        {
            if ((exception.IsInactiveSittingError || exception.IsInvalidSittingError) && SittingLost != null)
            {
                SittingLost(exception);
                return default;
            }

            // A local copy, so the null check and the invocation see the same handler list.
            var handlers = PromptError;
            if (handlers == null)
            {
                throw exception;
            }

            var args = new UserInteractionEventArgs();
            // All handlers share one args object; since they run in order, the value of Handled
            // left by the last one decides.
            handlers(exception, args);
            if (!args.Handled)
            {
                throw exception;
            }

            return default;
        }
    }

    /// <summary>
    /// Calls a remote server and turns its failures into <see cref="FlowClientUserMessageException"/>s with the user's texts.
    /// </summary>
    public class ServerErrorTranslationBus<TServer>
    {
        private readonly TServer server;
        private readonly ServerFailureTranslations translations;

        public ServerErrorTranslationBus(TServer server, ServerFailureTranslations translations)
        {
            this.server = server;
            this.translations = translations;
        }

        /// <summary>
        /// Translates failures the same way FlowServerContact.Call does, but on the server given at
        /// construction; the measurement, which may be null, goes to the call untouched.
        /// </summary>
        public async Task<T> CallAsync<T>(Func<TServer, ITimeMeasurement, Task<FlowServerResponse<T>>> call, ITimeMeasurement measurement = null)
        {
            FlowServerResponse<T> response;
            try
            {
                response = await call(server, measurement).ConfigureAwait(false);
            }
            catch (RemoteChannelException e)
            {
                throw new FlowClientUserMessageException(e.Message, e);
            }

            if (response.IsFailure)
            {
                throw translations.ToException(response.Failure);
            }

            return response.Result;
        }

        /// <summary>
        /// The void response is used as a FlowServerResponse&lt;string&gt; so it can share the
        /// typed path; the result is discarded.
        /// </summary>
        public Task CallAsync(Func<TServer, ITimeMeasurement, Task<FlowServerVoidResponse>> call, ITimeMeasurement measurement = null)
            => CallAsync<string>(async (s, m) => await call(s, m).ConfigureAwait(false), measurement);
    }
}
