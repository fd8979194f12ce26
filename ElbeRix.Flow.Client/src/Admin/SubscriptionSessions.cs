/*
 * Calls a server's WorkflowSubscription handlers to check version compatibility, list the versions
 * distributed for a server object and stream one version's data. Every call passes through Call,
 * which either turns channel errors and failure responses into exceptions or, when silent, returns
 * a default result. LocalSubscriptionSession wraps a WorkflowSubscriptionSession and keeps the
 * last list loaded for each server object, so later lookups need no server call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// The WorkflowSubscription handlers of a server that distributes versions (no sign-in needed).
    /// The subscriber is identified by the own session's key.
    /// </summary>
    public class WorkflowSubscriptionSession : RemoteServerBase
    {
        /// <summary>
        /// Each handler name is appended to this prefix, for example Api + "GetUpdates".
        /// </summary>
        private const string Api = "api/WorkflowSubscription/WorkflowSubscription";
        private readonly Guid subscriberId;
        private readonly ServerFailureTranslations translations;

        public WorkflowSubscriptionSession(IRemoteChannel channel, ISerializer serializer, Guid subscriberId, ServerFailureTranslations translations)
            : base(channel, serializer)
        {
            this.subscriberId = subscriberId;
            this.translations = translations;
        }

        /// <summary>
        /// Uses the identity passed in, not the session's subscriberId, and is never silent.
        /// </summary>
        public async Task<bool?> CheckFlowVersionCompatibility(Guid subscriberIdentity, NcAssemblyVersion version)
            => await Call(false, Post<bool?>(Api + "CheckFlowVersionCompatibility", null,
                new SharedAssemblyVersion { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision },
                P("SUBSCRIBER_ID", subscriberIdentity))).ConfigureAwait(false);

        /// <summary>
        /// A silent failure comes back from Call as null and is replaced here by an empty sequence.
        /// </summary>
        public async Task<IEnumerable<SharedDistributedVersion>> GetDistributedVersions(Guid serverObjectId, bool silent)
            => await Call(silent, Get<IEnumerable<SharedDistributedVersion>>(Api + "GetUpdates", null, P("SUBSCRIBER_ID", subscriberId), P("ADMIN_SERVER_OBJECT_ID", serverObjectId))).ConfigureAwait(false)
               ?? Enumerable.Empty<SharedDistributedVersion>();

        /// <summary>Hands the distributed data of the version to <paramref name="reader"/>.</summary>
        public async Task<bool?> GetDistributionUpdate(Guid versionIdentifier, Func<Stream, Task> reader)
            => await Call(false, SendRaw<bool?>("GET", Api + "GetUpdate", null, null,
                new[] { P("SUBSCRIBER_ID", subscriberId), P("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier) }, reader, true, CancellationToken.None)).ConfigureAwait(false);

        /// <summary>
        /// silent only affects the two failure paths; any other exception always reaches the
        /// caller, and a response that is neither success nor failure gives default.
        /// </summary>
        private async Task<T> Call<T>(bool silent, Task<FlowServerResponse<T>> call)
        {
            FlowServerResponse<T> response;
            try
            {
                response = await call.ConfigureAwait(false);
            }
            catch (RemoteChannelException e)
            {
                if (silent)
                {
                    return default;
                }

                // Keeps the channel's message and the original exception as the inner one.
                throw new FlowClientUserMessageException(e.Message, e);
            }

            if (response.IsFailure && !silent)
            {
                // The server's failure is turned into an exception through the translations table.
                throw translations.ToException(response.Failure);
            }

            // For bool? results default is null, so null sets a failure apart from a false answer.
            return response.IsSuccess ? response.Result : default;
        }
    }

    /// <summary>
    /// The versions the own server distributes, kept per server object as last loaded.
    /// </summary>
    public class LocalSubscriptionSession
    {
        private readonly WorkflowSubscriptionSession server;
        private readonly ConcurrentDictionary<Guid, List<SharedDistributedVersion>> distributed = new ConcurrentDictionary<Guid, List<SharedDistributedVersion>>();

        public LocalSubscriptionSession(WorkflowSubscriptionSession server)
        {
            this.server = server;
        }

        public async Task<IEnumerable<SharedDistributedVersion>> GetDistributedVersionAndCacheObjects(Guid serverObjectId, bool silent)
        {
            // A silent failure arrives as an empty sequence and replaces the cached list with an
            // empty one.
            var versions = (await server.GetDistributedVersions(serverObjectId, silent).ConfigureAwait(false)).ToList();
            distributed[serverObjectId] = versions;
            return versions;
        }

        /// <summary>
        /// An object never loaded gives an empty sequence, never null.
        /// </summary>
        public IEnumerable<SharedDistributedVersion> TryGetDistributedVersions(Guid serverObjectId)
            => distributed.TryGetValue(serverObjectId, out var versions) ? versions : Enumerable.Empty<SharedDistributedVersion>();

        /// <summary>
        /// Searches only the cached list; null when the object or the version is not cached.
        /// </summary>
        public SharedDistributedVersion TryGetDistributedVersion(Guid serverObjectId, Guid versionIdentifier)
            => TryGetDistributedVersions(serverObjectId).FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);

        /// <summary>The number of the latest distributed version, null when none is known.</summary>
        public int? TryGetLatestSharedVersion(Guid serverObjectId)
            => TryGetDistributedVersions(serverObjectId).Select(v => (int?)v.OriginVersionNumber).Max();
    }
}
