/*
 * Contacts a Flow server at one address and turns its answers into sessions. FlowClient builds a
 * fresh remote channel and authentication server for every call. MakeContact reads the server info
 * and never throws: it wraps the outcome in a FlowServerContactResult that holds either a
 * FlowServerContact or a FlowServerContactFailure. The contact keeps that info and the failure
 * translations, and starts, opens with OpenID or restores sessions through its Call helper. Unlike
 * MakeContact, Call throws: transport errors become FlowClientUserMessageException, and server
 * failures become translated exceptions. Each successful login yields a FlowSession bound to that
 * contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// A client of one Flow server address. <see cref="MakeContact"/> reads the server's info, the contact then starts sessions.
    /// </summary>
    public class FlowClient
    {
        public FlowClient(string serverAddress, FlowClientContext clientContext)
        {
            // A null address throws; trailing slashes are trimmed, so "host/flow/" becomes
            // "host/flow" and every channel is created from the same form of the address.
            ServerAddress = (serverAddress ?? throw new ArgumentNullException(nameof(serverAddress))).TrimEnd('/');
            ClientContext = clientContext ?? throw new ArgumentNullException(nameof(clientContext));
        }

        public string ServerAddress { get; }
        public FlowClientContext ClientContext { get; }
        /// <summary>
        /// One serializer per client, shared by every authentication server this client creates.
        /// </summary>
        public ISerializer Serializer { get; } = new JsonDotNetSerializer();

        /// <summary>
        /// Asks the context's provider for a new channel on each call; nothing is cached here.
        /// </summary>
        public IRemoteChannel CreateRemoteChannel() => ClientContext.ChannelProvider.CreateRemoteChannel(ServerAddress);

        /// <summary>
        /// Each call gets its own authentication server over a new channel, using this client's
        /// serializer; the third argument is passed as null.
        /// </summary>
        internal RemoteAuthenticationServer CreateAuthenticationServer() => new RemoteAuthenticationServer(CreateRemoteChannel(), Serializer, null);

        /// <summary>
        /// Reads the server info; a transport problem, a server failure or any other exception comes back as the failure.
        /// </summary>
        public async Task<FlowServerContactResult> MakeContact()
        {
            // The FlowServerContact constructor also runs inside this try, so an exception it
            // throws ends up as OtherFailed rather than escaping.
            try
            {
                var response = await CreateAuthenticationServer().GetServerInfo().ConfigureAwait(false);
                // A failure answered by the server becomes ServerFailed with the server's failure
                // attached; otherwise the info is bound to this client in a new contact.
                return response.IsFailure
                    ? new FlowServerContactResult(new FlowServerContactFailure(FlowServerContactFailure.ContactFailureReason.ServerFailed) { ServerFailure = response.Failure })
                    : new FlowServerContactResult(new FlowServerContact(this, response.Result));
            }
            catch (RemoteChannelException e)
            {
                // This catch comes before the general one, so channel errors are classed as
                // TransportFailed and keep their exception.
                return new FlowServerContactResult(new FlowServerContactFailure(FlowServerContactFailure.ContactFailureReason.TransportFailed) { TransportException = e });
            }
            catch (Exception e)
            {
                return new FlowServerContactResult(new FlowServerContactFailure(FlowServerContactFailure.ContactFailureReason.OtherFailed) { OtherException = e });
            }
        }
    }

    /// <summary>
    /// Reason is fixed at construction; MakeContact sets only the one exception or failure property
    /// that matches it.
    /// </summary>
    public class FlowServerContactFailure
    {
        public enum ContactFailureReason
        {
            TransportFailed,
            ServerFailed,
            OtherFailed
        }

        public FlowServerContactFailure(ContactFailureReason reason)
        {
            Reason = reason;
        }

        public ContactFailureReason Reason { get; }
        public Exception TransportException { get; set; }
        public FlowServerFailure ServerFailure { get; set; }
        public Exception OtherException { get; set; }

        /// <summary>
        /// Reads only the property that matches Reason and yields null if it was not set. For
        /// OtherFailed it uses the innermost exception's message, so a wrapped exception shows its
        /// root cause.
        /// </summary>
        public string Message => Reason switch
        {
            ContactFailureReason.TransportFailed => TransportException?.Message,
            ContactFailureReason.ServerFailed => ServerFailure?.Message(),
            _ => OtherException?.GetBaseException().Message
        };
    }

    /// <summary>
    /// Each constructor fills only one of Result and Failure; IsSuccess and IsFailure are computed
    /// from Failure alone and are always opposite.
    /// </summary>
    public class FlowServerContactResult
    {
        public FlowServerContactResult(FlowServerContact result)
        {
            Result = result;
        }

        public FlowServerContactResult(FlowServerContactFailure failure)
        {
            Failure = failure;
        }

        public FlowServerContact Result { get; }
        public FlowServerContactFailure Failure { get; }
        public bool IsFailure => Failure != null;
        public bool IsSuccess => Failure == null;
    }

    /// <summary>
    /// A server that answered: its info, languages and login options. Starts and restores sessions;
    /// a refused login throws <see cref="FlowClientUserMessageException"/> with the server's reason.
    /// </summary>
    public class FlowServerContact
    {
        /// <summary>
        /// Kept apart from ServerInfo.Languages so SetLanguages can replace the list without
        /// touching the server info; it is never null.
        /// </summary>
        private List<SharedLanguage> languages;

        public FlowServerContact(FlowClient flowClient, SharedServerInfo serverInfo)
        {
            FlowClient = flowClient;
            // A missing server info becomes an empty one, so the pass-through properties below
            // need no null checks, though the values they return may still be null.
            ServerInfo = serverInfo ?? new SharedServerInfo();
            languages = ServerInfo.Languages ?? new List<SharedLanguage>();
            // Failure texts use the client's language code, fixed when the contact is created.
            Translations = new ServerFailureTranslations(flowClient.ClientContext.LanguageCode);
        }

        public FlowClient FlowClient { get; }
        public SharedServerInfo ServerInfo { get; }
        public ServerFailureTranslations Translations { get; }

        public string InstallationName => ServerInfo.InstallationName;
        /// <summary>
        /// Yields a new default version object when the server sent none.
        /// </summary>
        public SharedAssemblyVersion NcAssemblyVersion => ServerInfo.NcAssemblyVersion ?? new SharedAssemblyVersion();
        public IEnumerable<SharedLanguage> Languages => languages;
        public IEnumerable<string> LanguageCodes => languages.Select(l => l.Code);
        public string AzureClientId => ServerInfo.AzureClientId;
        public string AzureTenant => ServerInfo.AzureTenant;
        public SharedUltimateOpenIdConfiguration OpenIdConfiguration => ServerInfo.OpenIdConfiguration;
        public bool HasOpenIdConfiguration => ServerInfo.OpenIdConfiguration != null;

        public void SetLanguages(IEnumerable<SharedLanguage> newLanguages)
        {
            // Null becomes an empty list; ToList copies the sequence, so later changes to the
            // caller's collection do not show here.
            languages = newLanguages?.ToList() ?? new List<SharedLanguage>();
        }

        public async Task<FlowSession> StartSession(string login, string password, IEnumerable<SharedExternalCredential> externalCredentials, string azureToken)
        {
            var context = FlowClient.ClientContext;
            // An empty or null Azure token is sent as a null bearer token, and null external
            // credentials as an empty list.
            var credential = new SharedFlowCredential
            {
                FlowPassword = password,
                BearerToken = string.IsNullOrEmpty(azureToken) ? null : azureToken,
                ExternalCredentialInfos = (externalCredentials ?? Enumerable.Empty<SharedExternalCredential>()).ToList()
            };
            // The device id, name, client type and slim-login flag all come from the client
            // context.
            var response = await Call(server => server.LogIn(login, context.DeviceId, context.DeviceName, context.ClientType, credential, context.SlimLogin)).ConfigureAwait(false);
            return new FlowSession(this, response);
        }

        public async Task<FlowSession> StartSessionWithOpenId(string identityToken)
        {
            var context = FlowClient.ClientContext;
            var response = await Call(server => server.LogInWithOpenid(identityToken, context.DeviceId, context.DeviceName, context.ClientType)).ConfigureAwait(false);
            return new FlowSession(this, response);
        }

        /// <summary>Takes up a sitting another client (the launcher) started; the key is a GUID in any format.</summary>
        public async Task<FlowSession> RestoreSession(string sittingKey)
        {
            // Standard GUID formats are tried first; any other text is handed to ParseShortGuid.
            var key = Guid.TryParse(sittingKey, out var guid) ? guid : sittingKey.ParseShortGuid();
            var response = await Call(server => server.RestoreSession(key)).ConfigureAwait(false);
            return new FlowSession(this, response);
        }

        /// <summary>
        /// Creates a new authentication server for each call. A channel error becomes a
        /// FlowClientUserMessageException that keeps the channel's message and exception. A server
        /// failure is thrown through Translations in the contact's language. Other exceptions pass
        /// through unchanged.
        /// </summary>
        internal async Task<T> Call<T>(Func<RemoteAuthenticationServer, Task<FlowServerResponse<T>>> call)
        {
            FlowServerResponse<T> response;
            try
            {
                response = await call(FlowClient.CreateAuthenticationServer()).ConfigureAwait(false);
            }
            catch (RemoteChannelException e)
            {
                throw new FlowClientUserMessageException(e.Message, e);
            }

            if (response.IsFailure)
            {
                throw Translations.ToException(response.Failure);
            }

            return response.Result;
        }

        /// <summary>
        /// Falls back to the server address when the server gave no installation name.
        /// </summary>
        public override string ToString() => InstallationName ?? FlowClient.ServerAddress;
    }

    /// <summary>
    /// ToNc copies the four version components field by field into a new object.
    /// </summary>
    public static class NcAssemblyVersionExtensions
    {
        /// <summary>The server's version as the framework's version type (for the compatibility check).</summary>
        public static NcAssemblyVersion ToNc(this SharedAssemblyVersion version) => new NcAssemblyVersion
        {
            Major = version.Major,
            Minor = version.Minor,
            Build = version.Build,
            Revision = version.Revision
        };
    }
}
