/*
 * Exposes administration operations of a remote server as connector API methods, grouped into
 * nested classes that each take a FlowCredentials and mostly derive from FlowOperations. Most
 * methods build a delegate over an IAdminSession and hand it to WorkAsync. WorkAsync gets a
 * session from CreateAdminSession and runs the delegate on the thread pool, while the public
 * method blocks on the returned task with GetResult. Sessions live in a static dictionary keyed by
 * instance name, and a static one-slot semaphore guards their creation, so all objects with the
 * same instance name and equal credentials share one session. When the server reports the sitting
 * inactive or invalid, WorkAsync drops the cached entry and repeats the whole call with a new
 * session. Storage calls a separate HTTP service with the session's sitting key in a header, while
 * Portal and FlowHomeOffline send their requests without any admin session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using NServiceKit.Text;

namespace ElbeRix.Flow.Connector.Flow
{
    using DC = ElbeRix.Flow.Communication.DC;
    using Flow = ElbeRix.Flow;
    using StorageModel = ElbeRix.Flow.Connector.Flow.Storage;

    /// <summary>
    /// Base of the nested operation groups: it holds the credentials of one instance and the shared
    /// session plumbing that every subclass reaches through WorkAsync. The constructor is
    /// protected, so objects are created through the nested subclasses.
    /// </summary>
    [DisplayName("Flow Environment"), Flow.ApiConnector.TreeIcon("environment")]
    public class FlowOperations
    {
        /// <summary>
        /// InstanceName serves as the cache key, and the whole credentials object is compared with
        /// Equals against the cached copy to decide whether a cached session may be reused.
        /// </summary>
        private readonly FlowCredentials credentials;

        /// <summary>
        /// Static, so one dictionary serves every FlowOperations object in the process, with one
        /// cached session per InstanceName. An entry is removed when WorkAsync sees a dead sitting,
        /// or when CreateAdminSession finds that the credentials no longer match.
        /// </summary>
        private static readonly IDictionary<string, CachedState> _cachedStates = new System.Collections.Concurrent.ConcurrentDictionary<string, CachedState>();
        /// <summary>
        /// Static gate with a single slot. It serialises session creation across all objects and
        /// all instance names, so one MakeContact and StartSession sequence runs at a time, while
        /// cache hits on the fast path skip it.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        protected FlowOperations(FlowCredentials credentials)
        {
            this.credentials = credentials;
        }

        /// <summary>
        /// Runs the delegate with a session and returns its result. If the delegate or session
        /// creation throws FlowClientUserMessageException marked as an inactive or invalid sitting,
        /// the cached session for this instance name is dropped and the whole call starts over,
        /// which creates a fresh session. Any other exception faults the task unchanged. Callers
        /// use GetAwaiter().GetResult(), which rethrows that original exception rather than an
        /// AggregateException.
        /// </summary>
        private Task<T> WorkAsync<T>(Func<IAdminSession, Task<T>> func)
        {
            // The public methods block on this task. Running the body on the thread pool keeps its
            // await continuations off the caller's synchronization context.
            return Task.Run(async () =>
            {
                try
                {
                    var session = await CreateAdminSession();
                    return await func(session);
                }
                catch (FlowClientUserMessageException e)
                {
                    // These two sitting errors are the ones that lead to a retry. A bare throw
                    // keeps the original stack trace for every other server message.
                    if (!e.IsInactiveSittingError 
                        && !e.IsInvalidSittingError)
                    {
                        throw;
                    }
                    // Without this removal, the next CreateAdminSession would take its fast path
                    // and return the same dead session again.
                    _cachedStates.Remove(this.credentials.InstanceName);

                    // The retry is awaited inside this task, so the caller sees a single task
                    // whose result or exception comes from the last attempt.
                    return await this.WorkAsync(func);
                }
            });
        }

        /// <summary>
        /// Counterpart for delegates without a result value. It follows the same session lookup,
        /// the same error filter, the same cache removal and the same retry by recursion.
        /// </summary>
        private Task WorkAsync(Func<IAdminSession, Task> func)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var session = await CreateAdminSession();
                    await func(session);
                }
                catch (FlowClientUserMessageException e)
                {
                    if (!e.IsInactiveSittingError
                        && !e.IsInvalidSittingError)
                    {
                        throw;
                    }
                    _cachedStates.Remove(this.credentials.InstanceName);

                    await this.WorkAsync(func);
                }
            });
        }

        /// <summary>
        /// Whatever FlowCredentials.Equals compares decides whether a session cached under this
        /// instance name still fits the current credentials. On a mismatch, CreateAdminSession
        /// discards the entry and logs in again.
        /// </summary>
        private static bool SameConfiguration(CachedState cached, FlowCredentials newCredentials)
        {
            return cached.Credentials.Equals(newCredentials);
        }

        /// <summary>
        /// Uses double-checked lookup: a lock-free read of the concurrent dictionary first, then a
        /// second read under the semaphore. If both miss, it contacts the server, starts a session
        /// with the stored username and password, wraps it in AdminSession, hooks the prompt-error
        /// handler, and caches it under InstanceName before returning it.
        /// </summary>
        private async Task<IAdminSession> CreateAdminSession()
        {
            CachedState existValue;
            // Fast path: a matching cached session is returned without touching the semaphore.
            if (_cachedStates.TryGetValue(this.credentials.InstanceName, out existValue)
                && SameConfiguration(existValue, this.credentials))
            {
                return existValue.AdminSession;
            }

            try
            {
                await _semaphoreSlim.WaitAsync();

                // Second check under the semaphore. A caller that queued behind another creator
                // finds the session that creator has just cached, and does not log in a second
                // time.
                if (_cachedStates.TryGetValue(this.credentials.InstanceName, out existValue)
                    && SameConfiguration(existValue, this.credentials))
                {
                    return existValue.AdminSession;
                }

                // set new cached state
                _cachedStates.Remove(this.credentials.InstanceName);

                // The client context gets in-memory storages, a null icon storage, a reflection
                // formatter over the assembly of the Workflow model type and the "en" culture.
                // MakeContact reports a contact failure through IsFailure and Failure on its
                // result, rather than only through exceptions.
                var contactResult = await new FlowClient(this.credentials.Url,
                    new FlowClientContext(new FlowConnectorChannelProvider(),
                        new ElbeRix.Framework.Storage.InMemoryStorage(),
                        new ElbeRix.Framework.Storage.InMemoryStorage(),
                        new NullIconStorage(),
                        new ElbeRix.Framework.Serialization.Reflection.ReflectionFormatter(new[] { typeof(ElbeRix.Flow.Engine.Model.Workflow).Assembly }),
                        new ElbeRix.Framework.Json.JsonDotNetWriter(null),
                        ElbeRix.Framework.Serialization.Reflection.ReflectionTypeResolver.Instance,
                        "en",
                        "FlowConnector",
                        "FlowConnector",
                        (SharedClientType)9,
                        (SharedClientSize)2,
                        false,
                        ElbeRix.Flow.Client.TypeConverters.FlowClientContextTypeConverters.DefaultResolver,
                        (EncryptExternalCredential)1)).MakeContact();

                // ThrowFailureException never returns normally, so StartSession is reached only
                // after a successful contact.
                if (contactResult.IsFailure)
                {
                    ThrowFailureException(contactResult.Failure);
                }

                // The session is started with the stored username and password, an empty list of
                // external credentials and null as the last argument, then wrapped for admin use.
                var session = new AdminSession(await contactResult.Result.StartSession(this.credentials.Username,
                    this.credentials.Password,
                    Enumerable.Empty<SharedExternalCredential>(),
                    null));

                // The handler rethrows whatever exception the bus reports, so prompt errors
                // surface as exceptions from the code that raises the event. The subscription also
                // keeps this FlowOperations object referenced for as long as the cached session
                // lives.
                session.ServerBusState.PromptError += ServerBusState_PromptError;

                // The stale entry was removed above while the semaphore is held, so this Add runs
                // for a key that the same guarded block just cleared.
                _cachedStates.Add(this.credentials.InstanceName, new CachedState(session, this.credentials));

                return session;
            }
            finally
            {
                // Release runs on every path, including contact failures and login exceptions, so
                // a failed attempt does not block later callers.
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Turns each contact failure reason into a ConnectorException. TransportFailed keeps the
        /// transport exception as its inner exception. ServerFailed carries only the server's
        /// detail text. OtherFailed unwraps an AggregateException to its base exception, so an
        /// AggregateException wrapping a TimeoutException yields the TimeoutException's message and
        /// inner exception. An unlisted reason raises NotImplementedException.
        /// </summary>
        private void ThrowFailureException(FlowServerContactFailure failure)
        {
            switch (failure.Reason)
            {
                case FlowServerContactFailure.ContactFailureReason.TransportFailed:
                    throw new ConnectorException(failure.TransportException.Message, failure.TransportException);
                case FlowServerContactFailure.ContactFailureReason.ServerFailed:
                    throw new ConnectorException(failure.ServerFailure.DetailText);
                case FlowServerContactFailure.ContactFailureReason.OtherFailed:
                    // GetBaseException walks nested AggregateExceptions down to the innermost
                    // cause, so the connector message shows the real error rather than the wrapper
                    // text.
                    var aeInner = failure.OtherException as AggregateException;
                    if (aeInner != null)
                    {
                        throw new ConnectorException(aeInner.GetBaseException().Message, aeInner.GetBaseException());
                    }
                    throw new ConnectorException(failure.OtherException.Message, failure.OtherException);
                default:
                    throw new NotImplementedException("Missing failure reason for server contact failure");
            }
        }

        /// <summary>
        /// Handler for ServerBusState.PromptError. It throws the received exception object as it
        /// is, and ignores the interaction arguments.
        /// </summary>
        void ServerBusState_PromptError(FlowClientUserMessageException obj, UserInteractionEventArgs userInteractionEventArgs)
        {
            throw obj;
        }

        /// <summary>
        /// Read-only queries over the connector configurations known to the server.
        /// </summary>
        [DisplayName("Connectors"), Flow.ApiConnector.TreeIcon("icon-systems")]
        public class Connectors : FlowOperations
        {
            public Connectors(FlowCredentials credentials) : base(credentials)
            {

            }
            /// <summary>
            /// Flat result row that pairs a connector configuration's name with its species.
            /// </summary>
            public class NameAndSpecies
            {
                public string Name { get; set; }
                public string Species { get; set; }
            }

            [Flow.ApiConnector.ApiMethod, DisplayName("Get connector names"), Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetConnectorNames()
            {
                // Projects each configuration to its name, keeping the order in which the server
                // returns them.
                return WorkAsync(async (adminSession) =>
                {
                    return (await adminSession.BasicAdminSession.GetConnectorConfigurations()).Select(s => s.Name).ToArray();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [Flow.ApiConnector.ApiMethod, DisplayName("Get connector name and species"), Flow.ApiConnector.HasSideEffects(false)]
            public NameAndSpecies[] GetConnectorsAndSpecies()
            {
                // Same query as GetConnectorNames, but each entry keeps both Name and Species.
                return WorkAsync(async (adminSession) =>
                {
                    return (await adminSession.BasicAdminSession.GetConnectorConfigurations()).Select(s => new NameAndSpecies { Name = s.Name, Species = s.Species }).ToArray();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Device queries, plus status changes that read the whole device list and save a single
        /// device back.
        /// </summary>
        [Flow.ApiConnector.TreeIcon("icon-device"), DisplayName("Devices"),
        Description("Operations for managing devices")]
        public class Devices : FlowOperations
        {
            public Devices(FlowCredentials credentials) : base(credentials)
            {

            }

            [DisplayName("Get all devices")]
            [Flow.ApiConnector.ApiMethod]
            public SharedDevice[] GetDevices()
            {
                // The server list is materialised into an array before the session task completes.
                return WorkAsync(async (adminSession) =>
                {
                    return (await adminSession.BasicAdminSession.GetDevices()).ToArray();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get devices for user")]
            [Flow.ApiConnector.ApiMethod]
            public SharedDeviceSitting[] GetDevicesByUserId(string userId)
            {
                // Returns the server's per-user sitting records for the given user id, as an
                // array.
                return WorkAsync(async (adminSession) =>
                {
                    return (await adminSession.BasicAdminSession.GetDevices(userId)).ToArray();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Approve device")]
            [Flow.ApiConnector.ApiMethod]
            public bool ApproveDevice(string deviceId)
            {
                // Looks up the device by an exact, case-sensitive DeviceId match in the full list.
                // When no device matches, or the device is already Approved, it returns false
                // without saving, so false means either that nothing needed changing or that the
                // save did not succeed. A null save result also maps to false.
                return WorkAsync(async (adminSession) =>
                {
                    var devices = await adminSession.BasicAdminSession.GetDevices();

                    var device = devices.FirstOrDefault(d => d.DeviceId == deviceId);
                    if (device == null || device.Status == SharedDeviceStatus.Approved)
                    {
                        return false;
                    }
                    
                    // The status is changed on the fetched object, and that whole object is sent
                    // back to SaveDevice, so its other fields go back as the server returned them.
                    device.Status = SharedDeviceStatus.Approved;

                    return (await adminSession.BasicAdminSession.SaveDevice(device)) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Block device")]
            [Flow.ApiConnector.ApiMethod]
            public bool BlockDevice(string deviceId)
            {
                // Mirror of ApproveDevice for the Blocked status: an unknown or already blocked
                // device gives false without any save.
                return WorkAsync(async (adminSession) =>
                {
                    var devices = await adminSession.BasicAdminSession.GetDevices();

                    var device = devices.FirstOrDefault(d => d.DeviceId == deviceId);
                    if (device == null || device.Status == SharedDeviceStatus.Blocked)
                    {
                        return false;
                    }

                    device.Status = SharedDeviceStatus.Blocked;

                    return (await adminSession.BasicAdminSession.SaveDevice(device)) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// License download that goes to a license service through RemoteOfficeLicenseWrapper
        /// instead of WorkAsync, so no admin session is opened and the stored credentials are not
        /// used.
        /// </summary>
        [DisplayName("Flow Home offline")]
        public class FlowHomeOffline : FlowOperations
        {
            public FlowHomeOffline(FlowCredentials credentials) : base(credentials)
            {
            }

            [DisplayName("Download office license offline")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public ApplicationInformation ApplicationInformationOfflineDownloadOfficeUserLicense([Description("Office user license request serialized to Json by NCXI/NCPI application")]
                [Flow.ApiConnector.ParameterDisplayName("OfficeUserLicenseRequestJson")] System.IO.Stream officeUserLicenseRequestJsonStream)
            {
                // A new wrapper is built on every call, with its address read from the appSettings
                // key FlowHomeAddress and with the shared logger. A missing key hands null to the
                // wrapper.
                var rowLicenseWrapper = new Flow.Home.Client.License.RemoteOfficeLicenseWrapper(
                    System.Configuration.ConfigurationManager.AppSettings["FlowHomeAddress"],
                    ElbeRix.Framework.DotNet.Log.NcILogger.Logger
                );

                string content;
                // Rewinds before reading, because the stream may already have been read or written
                // up to its end. A stream that cannot seek throws NotSupportedException on this
                // setter.
                officeUserLicenseRequestJsonStream.Position = 0;
                // Reads the whole body as UTF-8 text. Disposing the StreamReader also closes the
                // caller's stream.
                using (var streamReader = new System.IO.StreamReader(officeUserLicenseRequestJsonStream, System.Text.Encoding.UTF8))
                {
                    content = streamReader.ReadToEnd();
                }

                // The request just carries the raw JSON text. No parsing or validation happens
                // here.
                var request = new Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office.FlowHomeDownloadOfflineOfficeUserLicenseRequest()
                {
                    FlowHomeDownloadOfficeUserLicenseRequestJson = content
                };

                var result = rowLicenseWrapper.OfflineDownloadOfficeUserLicenseData(request);

                // A non-empty error text becomes a plain Exception carrying that text. A null or
                // empty error lets the method continue with whatever signed data came back.
                if (!string.IsNullOrEmpty(result.LicenseGenerateErrorOrNull))
                {
                    throw new Exception(result.LicenseGenerateErrorOrNull);
                }

                //Due to lack of time and not easy way to synchronize getting values from task - parsing License just to get filename :(

                var license = new Elberix.FlowHome.Flow.Contract.License.LicenseCertificateFileReader(ElbeRix.Framework.DotNet.Log.NcILogger.Logger)
                                .GetLicenseCertificateFromSignedData<Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content.OfficeUsageRights>(
                                result.LicenseFileSignedDataOrNull);

                // The file name is the parsed certificate's InstallationType followed by
                // ".OfficeLicense", so InstallationType "ABC" gives "ABC.OfficeLicense". When the
                // license or its Contents is null, the fixed prefix "NCXI" is used. The stream
                // holds the UTF-8 bytes of the signed data, or zero bytes when that data is null.
                var retVal = new ApplicationInformation()
                {
                    LicenseFileSignedData = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(result.LicenseFileSignedDataOrNull ?? "")),
                    FileName = (license?.Contents?.UsageRights.InstallationType ?? "NCXI") + ".OfficeLicense"
                };

                return retVal;
            }

            /// <summary>
            /// Return value of the offline download: the license bytes as a stream, plus the file
            /// name to save them under.
            /// </summary>
            public struct ApplicationInformation
            {
                public System.IO.Stream LicenseFileSignedData { get; set; }
                public string FileName { get; set; }
            }
        }

        /// <summary>
        /// Language list maintenance through the environment configuration session.
        /// </summary>
        [DisplayName("Languages"), Flow.ApiConnector.TreeIcon("icon-languages")]
        public class Languages : FlowOperations
        {
            public Languages(FlowCredentials credentials) : base(credentials)
            {

            }

            [DisplayName("Get languages")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<SharedLanguage> GetLanguages()
            {
                // The session call's task is handed to WorkAsync directly, so the list comes back
                // exactly as the server returns it.
                return WorkAsync(adminSession => adminSession.EnvironmentConfigurationSession.GetLanguages()).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add or update language")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddLanguage([Flow.ApiConnector.ParameterDisplayName("Code")] string code, [Flow.ApiConnector.ParameterDisplayName("Name")] string name)
            {
                // Sends a SharedLanguage with only Code and Name set. Whether it adds a new
                // language or replaces one is up to SaveLanguage, and a null answer maps to false.
                return WorkAsync(async adminSession =>
                {
                    return await adminSession.EnvironmentConfigurationSession.SaveLanguage(new SharedLanguage() {
                        Code = code,
                        Name = name
                    }) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add or update language by record")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddLanguage([Flow.ApiConnector.ParameterDisplayName("Language")] SharedLanguage language)
            {
                // Passes the caller's record to SaveLanguage unchanged, with every field it
                // carries.
                return WorkAsync(async adminSession =>
                {
                    return await adminSession.EnvironmentConfigurationSession.SaveLanguage(language) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete language")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteLanguage([Flow.ApiConnector.ParameterDisplayName("Code")] string code)
            {
                // Removes the language by its code. A null answer from the server maps to false.
                return WorkAsync(async adminSession =>
                {
                    return await adminSession.EnvironmentConfigurationSession.RemoveLanguage(code) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete language by record")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteLanguage([Flow.ApiConnector.ParameterDisplayName("Language")] SharedLanguage language)
            {
                // Only language.Code is used. A null record throws NullReferenceException inside
                // the task, and GetResult rethrows it to the caller.
                return WorkAsync(async adminSession =>
                {
                    return await adminSession.EnvironmentConfigurationSession.RemoveLanguage(language.Code) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

        }

        /// <summary>
        /// Task and application monitoring queries through the monitoring session, plus task
        /// reassignment and removal.
        /// </summary>
        [DisplayName("Monitoring")]
        public class Monitoring : FlowOperations
        {
            public Monitoring(FlowCredentials credentials) : base(credentials)
            {

            }

            [DisplayName("Get Tasks")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public DC.ExtendedQuery.SharedExtendedQueryResponse<DC.Monitoring.SharedMonitoringTask> GetTasks([Flow.ApiConnector.ParameterDisplayName("Page Size")] int pageSize,
                [Flow.ApiConnector.ParameterDisplayName("Page Number")] int pageNumber,
                [Flow.ApiConnector.ParameterDisplayName("Archive")] bool archive,
                [Flow.ApiConnector.ParameterDisplayName("Language"), Description("Default English")] string language = "en"
                )
            {
                // Builds a paged task request with language, page number, page size and archive
                // flag. The delegate returns the session's task without awaiting it, and WorkAsync
                // awaits it.
                return WorkAsync((adminSession) =>
                {
                    var request = new DC.Monitoring.SharedMonitoringTasksRequest()
                    {
                        LanguageCode = language,
                        PageNumber = pageNumber,
                        PageSize = pageSize,
                        WithArchive = archive
                    };
                    return adminSession.MonitoringSession.GetPagedTasks(request);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Tasks with Public Property Key/Values")]
            [Flow.ApiConnector.ApiMethod]
            [Description("Supply a table with Key and Value columns to be able to filter on Public Property name and value combinations")]
            [Flow.ApiConnector.HasSideEffects(false)]
            public IEnumerable<DC.Monitoring.SharedMonitoringTask> GetTasksWithPropertyFilter([Flow.ApiConnector.ParameterDisplayName("Property Filter List")] Dictionary<string, string> propertyFilterList,
                [Flow.ApiConnector.ParameterDisplayName("Language"), Description("Default English")] string language = "en")
            {
                // Only the language and the property filter dictionary are set, so paging and
                // archive fields keep the request's defaults.
                return WorkAsync((adminSession) =>
                {
                    var request = new DC.Monitoring.SharedMonitoringTasksRequest()
                    {
                        LanguageCode = language,
                        PropertyFilterList = propertyFilterList
                    };
                    return adminSession.MonitoringSession.GetTasksFilteredByPublicProperties(request);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Is user allowed for task")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public bool IsUserAllowedForTask([Flow.ApiConnector.ParameterDisplayName("Handover identity")] Guid handoverIdentity, [Flow.ApiConnector.ParameterDisplayName("Assigned user")] string newPeggedUser)
            {
                // Asks the server whether the given user may take over the task identified by its
                // handover identity. The answer is returned as it comes back.
                return WorkAsync((adminSession) =>
                {
                    return adminSession.MonitoringSession.IsUserAllowedForTask(handoverIdentity, newPeggedUser);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Reassign task")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public void ReassignTask([Flow.ApiConnector.ParameterDisplayName("Handover identity")] Guid handoverIdentity, [Flow.ApiConnector.ParameterDisplayName("Assigned user")] string newPeggedUser)
            {
                // Awaits ReassignTask inside WorkAsync, so a server failure propagates through
                // GetResult to the caller.
                WorkAsync(async (adminSession) => 
                {
                    await adminSession.MonitoringSession.ReassignTask(handoverIdentity, newPeggedUser);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Kill process")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(true)]
            public void KillTask([Flow.ApiConnector.ParameterDisplayName("Handover identity")] string handoverId, [Flow.ApiConnector.ParameterDisplayName("Process Identity")] string processId)
            {
                // Both ids are converted with ParseShortGuid inside the task, so a malformed id
                // fails there and its exception reaches the caller through GetResult.
                WorkAsync(async (adminSession) => 
                {
                    await adminSession.MonitoringSession.RemoveTask(handoverId.ParseShortGuid(), processId.ParseShortGuid());
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Result row for monitored applications. DisplayName holds every matching translation
            /// gathered from the application's public property descriptions, not a single name.
            /// </summary>
            public struct ApplicationInformation
            {
                public string ApplicationIdentifier { get; set; }
                public string ApplicationTitle { get; set; }
                public IEnumerable<string> DisplayName { get; set; }
            }

            [DisplayName("Get Monitored Applications")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public IEnumerable<ApplicationInformation> GetApplicatonList([Flow.ApiConnector.ParameterDisplayName("Language"), Description("Default English")] string language = "en")
            {
                // A null or empty language falls back to "en": "" gives "en", while "de" stays
                // "de".
                var languageCode = string.IsNullOrEmpty(language) ? "en" : language;
                return WorkAsync(async (adminSession) =>
                {
                    // For each application, DisplayName collects the translation values whose
                    // LanguageCode equals languageCode exactly, across all of the application's
                    // public property descriptions. A description without such a translation adds
                    // nothing. Select and SelectMany are deferred, so these projections run when
                    // the caller enumerates the result, after WorkAsync has returned.
                    var query = (await adminSession.MonitoringSession.GetMonitoringApplications(languageCode)).Select(ma => new ApplicationInformation()
                    {
                        ApplicationTitle = ma.ApplicationTitle,
                        ApplicationIdentifier = ma.ApplicationIdentifier.ToString(),
                        DisplayName = ma.PublicPropertyDescriptions.SelectMany(x => x.DisplayName.Translations.Where(i => i.LanguageCode == languageCode).Select(i => i.Value))
                    });
                    return query;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Monitored Application Data")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public DC.ExtendedQuery.SharedExtendedQueryResponse<DC.Monitoring.SharedMonitoringApplicationInstance> GetApplicatonData([Flow.ApiConnector.ParameterDisplayName("Application Identifier")] string guid,
                [Flow.ApiConnector.ParameterDisplayName("Page Size")] int pageSize,
                [Flow.ApiConnector.ParameterDisplayName("Page Number")] int pageNumber)
            {
                return WorkAsync(async (adminSession) =>
                {
                    // The application id is converted with ParseShortGuid. Archived and finished
                    // instances are excluded, the language code is sent empty, and rows are
                    // ordered ascending by the field "__startTime". Page size and page number go
                    // through unchanged.
                    return await adminSession.MonitoringSession.GetMonitoringApplicationInstances(new DC.Monitoring.SharedMonitoredApplicationInstancesRequest()
                    {
                        ApplicationIdentity = guid.ParseShortGuid(),
                        LanguageCode = "",
                        PageSize = pageSize,
                        PageNumber = pageNumber,
                        WithArchive = false,
                        WithFinished = false,
                        OrderByFields = new List<DC.ExtendedQuery.SharedOrderByField>
                        {
                            new DC.ExtendedQuery.SharedOrderByField()
                            {
                                Name = "__startTime",
                                Asc = true
                            }
                        }
                    });
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Sends events to a portal over plain HTTP. It does not use the admin session, so the
        /// credentials passed to the constructor play no part in these calls.
        /// </summary>
        [DisplayName("Portal"), Description("Operations for Flow Portal"), Flow.ApiConnector.TreeIcon("graph-stats-circle")]
        public class Portal : FlowOperations
        {
            #region Fields
            /// <summary>
            /// Created lazily by the first send, and then shared by all Portal objects because it
            /// is static.
            /// </summary>
            private static ElbeRix.Framework.Json.JsonDotNetSerializer _serializer;
            #endregion Fields

            #region Constructors
            public Portal(FlowCredentials credentials) : base(credentials)
            {
            }
            #endregion Constructors

            #region Methods
            [DisplayName("Send push notification"), Description("Sends push notifcation to portal, and allows to refresh portlet afterwards. Returns TRUE(string literal) if push succeeds!")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public bool SendPushNotification([Flow.ApiConnector.ParameterDisplayName("Portlet Internal Name")] string portletInternalName,
                [Flow.ApiConnector.ParameterDisplayName("Portal Address")] string portalAddress)
            {

                // Builds one PushEventModel with action "PushNotification" that names the portlet,
                // serialises it inside a PushEventRequest, and POSTs the JSON to the portal's push
                // endpoint. It returns true for a success status code. A non-success status and
                // any exception (a bad address, a network error, a serialisation error) all give
                // false, so callers cannot tell these cases apart.
                try
                {
                    string portalPushUri;
                    var pushEvent = new PushEventRequest();
                    DC.Portal.PushNotifications.PushEventModel pm = new DC.Portal.PushNotifications.PushEventModel
                    {
                        PortletInternalName = portletInternalName,
                        Action = "PushNotification"
                    };
                    pushEvent.PushEventModels.Add(pm);
                    // Lazy creation of the shared serializer. Later calls reuse the instance.
                    if (_serializer == null)
                    {
                        _serializer = new ElbeRix.Framework.Json.JsonDotNetSerializer();
                    }

                    var json = _serializer.Serialize(pushEvent);
                    // Both the content and the HttpClient are created and disposed within each
                    // call.
                    using (var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json"))
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            // Plain concatenation: portalAddress "P" gives "P/api/pushEvents".
                            portalPushUri = portalAddress + "/api/pushEvents";

                            // The asynchronous POST runs on the thread pool and is waited for
                            // synchronously. An exception it throws falls into the catch below and
                            // becomes false.
                            var response = System.Threading.Tasks.Task.Run(() => client.PostAsync(portalPushUri, content))
                                .GetAwaiter()
                                .GetResult();

                            if (response.IsSuccessStatusCode)
                            {
                                var responseContent = response.Content;

                                // The response body is read to completion and then discarded. The
                                // return value depends on the status code alone.
                                System.Threading.Tasks.Task.Run(() => responseContent.ReadAsStringAsync()).GetAwaiter()
                                    .GetResult();
                                return true;
                            }
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }

            [DisplayName("Send message"), Description("Sends message to portal. Returns TRUE(string literal) if push succeeds!")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public bool SendMessage([Flow.ApiConnector.ParameterDisplayName("Portal Address")] string portalAddress,
                [Flow.ApiConnector.ParameterDisplayName("Message header")] string messageHeader,
                [Flow.ApiConnector.ParameterDisplayName("Message content")] string messageContent)
            {

                // Same send path as SendPushNotification, but the model carries action
                // "SendMessage" with a header and content and no portlet name. Every failure,
                // including any exception, returns false.
                try
                {
                    string portalPushUri;
                    var pushEvent = new PushEventRequest();
                    DC.Portal.PushNotifications.PushEventModel pm = new DC.Portal.PushNotifications.PushEventModel
                    {
                        Action = "SendMessage",
                        MessageHeader = messageHeader,
                        MessageContent = messageContent
                    };
                    pushEvent.PushEventModels.Add(pm);
                    if (_serializer == null)
                    {
                        _serializer = new ElbeRix.Framework.Json.JsonDotNetSerializer();
                    }

                    var json = _serializer.Serialize(pushEvent);
                    using (var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json"))
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            portalPushUri = portalAddress + "/api/pushEvents";

                            var response = System.Threading.Tasks.Task.Run(() => client.PostAsync(portalPushUri, content))
                                .GetAwaiter()
                                .GetResult();

                            if (response.IsSuccessStatusCode)
                            {
                                var responseContent = response.Content;

                                // As with the push notification, the body is read and ignored.
                                System.Threading.Tasks.Task.Run(() => responseContent.ReadAsStringAsync()).GetAwaiter()
                                    .GetResult();
                                return true;
                            }
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }


            #endregion Methods

        }

        /// <summary>
        /// Envelope that the portal methods serialise as the POST body.
        /// </summary>
        public class PushEventRequest
        {
            public List<DC.Portal.PushNotifications.PushEventModel> PushEventModels { get; set; }

            public PushEventRequest()
            {
                // The list is created here so that callers can add models right after construction
                // without a null check.
                this.PushEventModels = new List<DC.Portal.PushNotifications.PushEventModel>();
            }
        }

        /// <summary>
        /// Custom property definitions, kept at user or global scope, with lookups and edits done
        /// on the property list the server returns.
        /// </summary>
        [DisplayName("Properties"), Flow.ApiConnector.TreeIcon("icon-properties")]
        public class Properties : FlowOperations
        {
            public Properties(FlowCredentials credentials) : base(credentials)
            {
            }

            [DisplayName("Get properties")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<SharedCustomProperty> GetCustomProperties()
            {
                // Returns every custom property definition, whatever its scope.
                return WorkAsync(adminSession => adminSession.BasicAdminSession.GetCustomProperties()).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get user properties")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<SharedCustomUserProperty> GetCustomUserProperties([Flow.ApiConnector.ParameterDisplayName("User ID")] string username)
            {
                // The user id is passed exactly as given, with no change of case.
                return WorkAsync(adminSession => adminSession.BasicAdminSession.GetCustomUserProperties(username)).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get user type properties")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetUserTypeProperties()
            {
                // Keeps properties with User scope and returns only their names.
                return WorkAsync(async adminSession => (await adminSession.BasicAdminSession.GetCustomProperties()).Where(c => c.Scope == SharedCustomPropertyScope.User)
                    .Select(c => c.Name)
                    .ToArray()).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get global type properties")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetGlobalTypeProperties()
            {
                // Same as GetUserTypeProperties, but for Global scope.
                return WorkAsync(async adminSession => (await adminSession.BasicAdminSession.GetCustomProperties()).Where(c => c.Scope == SharedCustomPropertyScope.Global)
                    .Select(c => c.Name)
                    .ToArray()).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add property")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddCustomProperty([Flow.ApiConnector.ParameterDisplayName("Name")] string name,
                [Flow.ApiConnector.ParameterDisplayName("Type")] string type,
                [Flow.ApiConnector.ParameterDisplayName("Column"), Optional] string columns,
                [Flow.ApiConnector.ParameterDisplayName("Scope")] string scope,
                [Flow.ApiConnector.ParameterDisplayName("Value")] string value)
            {
                // The name is checked with WorkflowVariable.IsValidName before any session work,
                // so an invalid name returns false without contacting the server.
                if (!WorkflowVariable.IsValidName(name))
                {
                    return false;
                }
                return WorkAsync(async adminSession =>
                    {
                        // Enum.TryParse here is case-sensitive and also accepts numeric strings.
                        // An unknown or null type falls back to String, so "Date?" gives String.
                        if (!Enum.TryParse(type, out SharedCustomPropertyType propertyType))
                        {
                            propertyType = SharedCustomPropertyType.String;
                        }

                        // Scope parsing uses the same rule, falling back to User when the text
                        // does not parse.
                        if (!Enum.TryParse(scope, out SharedCustomPropertyScope propertyScope))
                        {
                            propertyScope = SharedCustomPropertyScope.User;
                        }

                        // The optional columns value is passed through untouched, and a null
                        // answer from the server maps to false.
                        return await adminSession.BasicAdminSession.SaveCustomProperty(new SharedCustomProperty(name, propertyType, columns, propertyScope, value)) ?? false;
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get property types"), Description("Gets the possible scopes of a property"), Flow.ApiConnector.ApiMethod]
            public string[] GetPropertyTypes()
            {
                // Lists the enum names locally, without calling the server.
                return Enum.GetNames(typeof(SharedCustomPropertyType));
            }

            [DisplayName("Get property scopes"), Description("Gets the possible scopes of a property"), Flow.ApiConnector.ApiMethod]
            public string[] GetPropertyScopes()
            {
                // Lists the enum names locally, without calling the server.
                return Enum.GetNames(typeof(SharedCustomPropertyScope));
            }

            [DisplayName("Delete property")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteCustomProperty([Flow.ApiConnector.ParameterDisplayName("Name of property")] string propertyName)
            {
                return WorkAsync(async adminSession =>
                {
                    // The empty-name check runs inside WorkAsync, so a session is obtained even
                    // when the method then returns false.
                    if (string.IsNullOrEmpty(propertyName))
                    {
                        return false;
                    }

                    // The property to delete is identified by a record with only Name set.
                    return await adminSession.BasicAdminSession.DeleteCustomProperty(new SharedCustomProperty() { Name = propertyName }) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Set value of global property")]
            [Flow.ApiConnector.ApiMethod]
            public bool SetValueOnGlobalProperty([Flow.ApiConnector.ParameterDisplayName("Name of property")] string propertyName,
                [Flow.ApiConnector.ParameterDisplayName("New value")] string newValue)
            {
                return WorkAsync(async adminSession =>
                {
                    var customProperties = await adminSession.BasicAdminSession.GetCustomProperties();

                    // Matches on both name and Global scope, so a User-scoped property with the
                    // same name is not touched and the method returns false.
                    var property = customProperties.FirstOrDefault(p => p.Name == propertyName && p.Scope == SharedCustomPropertyScope.Global);

                    if (property == null)
                    {
                        return false;
                    }
                    // The fetched object gets the new value and is saved whole, so its type, scope
                    // and columns go back as the server returned them.
                    property.Value = newValue;

                    return await adminSession.BasicAdminSession.SaveCustomProperty(property) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Role groups (role trees) and user role assignments. Callers exchange flat RolePath
        /// lists, which FlattenSharedRole and UnflattenSharedRole convert to and from SharedRole
        /// hierarchies. ShareRoleComparer decides role equality for the set operations.
        /// </summary>
        [DisplayName("Roles"), Flow.ApiConnector.TreeIcon("icon-roles")]
        public class Roles : FlowOperations
        {
            public Roles(FlowCredentials credentials) : base(credentials)
            {
            }
            /// <summary>
            /// Caller-facing view of a role tree, with its roles flattened into paths.
            /// </summary>
            public class RoleTree
            {
                public string Name { get; set; }
                public string DisplayName { get; set; }
                public bool InheritChildren { get; set; }
                public RolePath[] RolePaths { get; set; }
            }

            /// <summary>
            /// One role in flat form: its slash-separated path and its display name.
            /// </summary>
            public class RolePath
            {
               public string Path { get; set; }
               public string DisplayName { get; set; }
            }

            [DisplayName("Add or update Role Group")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddRoleGroup([Flow.ApiConnector.ParameterDisplayName("Group ID")] string name, [Flow.ApiConnector.ParameterDisplayName("Group Name")] string displayName,
                [Flow.ApiConnector.ParameterDisplayName("Inherit Children")] bool inheritChildren)
            {
                // A group that does not exist yet is created with all three values and an empty
                // role list. For an existing group only DisplayName is changed, and its stored
                // InheritChildren value stays as it was.
                return WorkAsync(async adminSession =>
                {
                    var roleTrees = await adminSession.BasicAdminSession.GetRoleTrees();
                    var roleTree = roleTrees.FirstOrDefault(f => f.Name == name);
                    if (roleTree == null)
                    {
                        roleTree = new SharedRoleTree
                        {
                            Name = name,
                            DisplayName = displayName,
                            InheritChildren = inheritChildren,
                            Roles = new List<SharedRole>()
                        };
                    }
                    else
                    {
                        roleTree.DisplayName = displayName;
                    }

                    return await adminSession.BasicAdminSession.SaveRoleTree(roleTree) ?? false;

                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add roles to Role Group")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddRolesToGroup([Flow.ApiConnector.ParameterDisplayName("Group ID")] string name,
                [Flow.ApiConnector.ParameterDisplayName("Roles")] RolePath[] rolePaths)
            {
                return WorkAsync(async adminSession =>
                {
                    // The supplied paths are turned into a SharedRole forest before the group
                    // lookup, using UnflattenSharedRole.
                    var rolesToAdd = UnflattenSharedRole(rolePaths);

                    var roleTrees = await adminSession.BasicAdminSession.GetRoleTrees();
                    var roleTree = roleTrees.FirstOrDefault(f => f.Name == name);

                    // For an unknown name, a new tree is built with only Name and the supplied
                    // roles, so DisplayName stays unset and InheritChildren keeps its default.
                    if (roleTree == null)
                    {
                        roleTree = new SharedRoleTree
                        {
                            Name = name,
                            Roles = rolesToAdd
                        };
                    }
                    else
                    {
                        // The new root roles are appended to the group's top-level list as they
                        // are. They are not merged into existing subtrees.
                        roleTree.Roles.AddRange(rolesToAdd);
                    }

                    return await adminSession.BasicAdminSession.SaveRoleTree(roleTree) ?? false;

                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete roles from role group")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteRolesFromGroup([Flow.ApiConnector.ParameterDisplayName("Group ID")] string name,
                [Flow.ApiConnector.ParameterDisplayName("Roles to delete")] RolePath[] rolePaths)
            {
                return WorkAsync(async adminSession =>
                {
                    var roleTrees = await adminSession.BasicAdminSession.GetRoleTrees();
                    var roleTree = roleTrees.FirstOrDefault(f => f.Name == name);

                    // A missing group returns false without saving anything.
                    if (roleTree == null)
                    {
                        return false;
                    }
                    var rolesToAdd = UnflattenSharedRole(rolePaths);

                    // Except with ShareRoleComparer removes a top-level role only when a supplied
                    // root equals it, including its whole child subtree. For example, a stored
                    // "/a" with child "/a/b" is removed by passing both "/a" and "/a/b", but not
                    // by "/a" alone, because the child counts differ. Except also returns each
                    // remaining role once.
                    roleTree.Roles = roleTree.Roles.Except(rolesToAdd, new ShareRoleComparer()).ToList();

                    return await adminSession.BasicAdminSession.SaveRoleTree(roleTree) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete Role Group")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteRoleGroup([Flow.ApiConnector.ParameterDisplayName("Group ID")] string name)
            {
                return WorkAsync(async adminSession =>
                {
                    // The group to delete is identified by a record with only Name set.
                    return await adminSession.BasicAdminSession.DeleteRoleTree(new SharedRoleTree() { Name = name }) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Role Group by Group ID")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public RoleTree GetRoleGroupById([Flow.ApiConnector.ParameterDisplayName("Group ID")] string name)
            {
                // Returns null when no group has the name. Otherwise the group's role hierarchy is
                // flattened depth-first into RolePaths.
                return WorkAsync(async adminSession =>
                {
                    var roleTrees = await adminSession.BasicAdminSession.GetRoleTrees();

                    var roleTree = roleTrees.FirstOrDefault(f => f.Name == name);

                    if (roleTree == null)
                    {
                        return null;
                    }

                    return new RoleTree
                    {
                        InheritChildren = roleTree.InheritChildren,
                        DisplayName = roleTree.DisplayName,
                        Name = roleTree.Name,
                        RolePaths = FlattenSharedRole(roleTree.Roles).ToArray()
                    };
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Role Groups")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<RoleTree> GetRoleGroups()
            {
                // Each group's role hierarchy is flattened into paths, and the groups keep the
                // server's order.
                return WorkAsync(async adminSession =>
                {
                    var roleTrees = await adminSession.BasicAdminSession.GetRoleTrees();

                    return roleTrees.Select(r => new RoleTree
                    {
                        InheritChildren = r.InheritChildren,
                        DisplayName = r.DisplayName,
                        Name = r.Name,
                        RolePaths = FlattenSharedRole(r.Roles).ToArray()
                    }).ToList();

                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add roles to user")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddRoles([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Roles")] RolePath[] rolePaths)
            {
                return WorkAsync(async adminSession =>
                {
                    // The union of the user's current roles and the supplied roles under
                    // ShareRoleComparer leaves out any supplied role that equals an existing one,
                    // including its children. The combined set is then sent to SetRoles.
                    IEnumerable<SharedRole> rolesToSave = (await adminSession.BasicAdminSession.GetUserRoles(username)).ToList().Union(UnflattenSharedRole(rolePaths), new ShareRoleComparer());
                    return await adminSession.BasicAdminSession.SetRoles(new SharedUserProfile(username), rolesToSave) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get assigned user roles")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public RolePath[] GetRolesForUser([Flow.ApiConnector.ParameterDisplayName("User ID")] string username)
            {
                // Flattens the user's assigned roles into path and display-name pairs, parents
                // before their children.
                return WorkAsync(async adminSession =>  FlattenSharedRole((await adminSession.BasicAdminSession.GetUserRoles(username)).ToList()).ToArray()).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete roles from user")]
            [Flow.ApiConnector.ApiMethod]
            public bool RemoveRoles([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Roles")] RolePath[] rolePaths)
            {
                return WorkAsync(async adminSession =>
                {
                    // Drops the user's roles that equal a supplied root, including its children,
                    // under the same whole-subtree rule as DeleteRolesFromGroup. The rest is sent
                    // to SetRoles.
                    var roles = (await adminSession.BasicAdminSession.GetUserRoles(username)).ToList().Except(UnflattenSharedRole(rolePaths), new ShareRoleComparer());

                    return await adminSession.BasicAdminSession.SetRoles(new SharedUserProfile(username), roles) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Depth-first pre-order walk that emits each role before its children. A role "/a"
            /// with children "/a/b" (which has child "/a/b/c") and "/a/d" yields "/a", "/a/b",
            /// "/a/b/c", "/a/d". Each role's Children must be non-null, because Any is called on
            /// it.
            /// </summary>
            private static List<RolePath> FlattenSharedRole(IEnumerable<SharedRole> roleTree)
            {
                var rpList = new List<RolePath>();
                foreach (var sharedRole in roleTree)
                {
                    rpList.Add(new RolePath() { DisplayName = sharedRole.DisplayName, Path = sharedRole.Path });
                    if (sharedRole.Children.Any())
                    {
                        rpList.AddRange(FlattenSharedRole(sharedRole.Children));
                    }
                }
                return rpList;
            }

            /// <summary>
            /// Rebuilds a hierarchy from flat paths. The parent path is the text before the last
            /// "/", so "/a/b" looks for "/a". A role whose parent has already been built is added
            /// as that parent's child, and any other role becomes a new root. Parents must
            /// therefore come before their children: ["/a", "/a/b"] nests "/a/b" under "/a", while
            /// ["/a/b", "/a"] gives two separate roots. A path without "/" makes LastIndexOf return
            /// -1, and Substring then throws ArgumentOutOfRangeException.
            /// </summary>
            private static List<SharedRole> UnflattenSharedRole(IEnumerable<RolePath> rolePaths)
            {
                var retList = new List<SharedRole>();
                foreach (var rolePath in rolePaths)
                {
                    var parent = rolePath.Path.Substring(0, rolePath.Path.LastIndexOf("/", StringComparison.Ordinal));

                    var parentRole = FindParent(retList, parent);

                    if (parentRole == null)
                    {
                        retList.Add(new SharedRole()
                        {
                            Children = new List<SharedRole>(),
                            DisplayName = rolePath.DisplayName,
                            Path = rolePath.Path
                        });
                    }
                    else
                    {
                        parentRole.Children.Add(new SharedRole()
                        {
                            Children = new List<SharedRole>(),
                            DisplayName = rolePath.DisplayName,
                            Path = rolePath.Path
                        });
                    }
                }
                return retList;
            }

            /// <summary>
            /// Searches the top level first, then recurses into each role's children in list order,
            /// and returns the first role whose Path equals the wanted parent, or null when none
            /// does.
            /// </summary>
            private static SharedRole FindParent(List<SharedRole> retList, string potentialParent)
            {
                var parentRole = retList.FirstOrDefault(sr => sr.Path == potentialParent);
                if (parentRole != null)
                {
                    return parentRole;
                }

                foreach (var sharedRole in retList)
                {
                    parentRole = FindParent(sharedRole.Children, potentialParent);
                    if (parentRole != null)
                    {
                        return parentRole;
                    }
                }
                return null;
            }

            /// <summary>
            /// Structural equality for roles. Two roles are equal when DisplayName and Path match
            /// exactly and their children, sorted by Path, are pairwise equal under the same
            /// comparer, so the order of children does not matter. Two nulls are equal, and null
            /// against non-null is not. A null DisplayName or Path on the first role throws
            /// NullReferenceException.
            /// </summary>
            private class ShareRoleComparer : IEqualityComparer<SharedRole>
            {
                public bool Equals(SharedRole x, SharedRole y)
                {
                    if (x == null && y == null)
                    {
                        return true;
                    }

                    if (x == null || y == null)
                    {
                        return false;
                    }

                    if (!x.DisplayName.Equals(y.DisplayName))
                    {
                        return false;
                    }

                    if (!x.Path.Equals(y.Path))
                    {
                        return false;
                    }

                    // Comparing counts first lets roles with different numbers of children be
                    // rejected before any sorting.
                    if (x.Children.Count != y.Children.Count)
                    {
                        return false;
                    }

                    // Sorting both child lists by Path lets SequenceEqual compare them in matching
                    // order.
                    var xChildren = x.Children.OrderBy(role => role.Path).ToArray();
                    var yChildren = y.Children.OrderBy(role => role.Path).ToArray();

                    return xChildren.SequenceEqual(yChildren, new ShareRoleComparer());
                }

                public int GetHashCode(SharedRole obj)
                {
                    // Returning a constant puts every role in one hash bucket, so Union and Except
                    // settle each comparison through Equals. Equal roles still get equal hashes.
                    return 1;
                }
            }
        }

        /// <summary>
        /// Calls a separate storage HTTP service through the NServiceKit.Text URL helpers. The
        /// admin session is used only to supply its sitting key in a SITTING_KEY header. The HTTP
        /// calls run synchronously inside the delegate, which hands back an already completed task
        /// built with Task.FromResult.
        /// </summary>
        [DisplayName("Storage"), Flow.ApiConnector.TreeIcon("folder-open")]
        public class Storage : FlowOperations
        {
            /// <summary>
            /// Base address of the storage service, taken once from the credentials. Endpoint paths
            /// are appended by plain string concatenation.
            /// </summary>
            private readonly string url;

            public Storage(FlowCredentials credentials)
                : base(credentials)
            {
                this.url = credentials.FlowStorageServicesUrl;
            }

            [DisplayName("Get document tree")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<StorageModel.Node> GetDocumentTree()
            {
                return WorkAsync(adminSession =>
                {
                    // The sitting key is read on each call from the session WorkAsync supplies, so
                    // a session replaced after a retry brings its own key.
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    // GETs the node list and deserialises the JSON body into Node objects.
                    return Task.FromResult((this.url + "/api/nodes")
                        .GetJsonFromUrl(webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()))
                        .FromJson<List<StorageModel.Node>>());
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Create node")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public int CreateNode(int? parentId, string title)
            {
                return WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    // ParentId may be null, and it is sent as null in that case.
                    var data = new StorageModel.Node { ParentId = parentId, Title = title };
                    // PUTs the node as JSON and reads the response body as an int.
                    return Task.FromResult((this.url + "/api/node")
                        .PutJsonToUrl(data, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()))
                        .FromJson<int>());
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Upload post")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public void UploadPost(
                [Flow.ApiConnector.ParameterDisplayName("Title")]string title, 
                [Flow.ApiConnector.ParameterDisplayName("Expiration date")]DateTime? expirationDate, 
                [Flow.ApiConnector.ParameterDisplayName("Document")]StorageModel.Document document = null, 
                [Flow.ApiConnector.ParameterDisplayName("Link")]string link = null, 
                [Flow.ApiConnector.ParameterDisplayName("Body title")]string bodyTitle = null, 
                [Flow.ApiConnector.ParameterDisplayName("Description")]string description = null)
            {
                // The document is optional. Without a document, or when its Data is null, the post
                // carries an empty StorageDocument. The post is sent with PUT, and the response is
                // ignored.
                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    var content = new StorageModel.StorageDocument();
                    if (document != null && document.Data != null)
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            // CopyTo reads from the stream's current position to its end, and the
                            // whole file is held in memory as a byte array before it is sent.
                            document.Data.CopyTo(ms);
                            content.Content = ms.ToArray();
                            content.Title = document.FileName;
                        }
                    }

                    var post = new StorageModel.Post
                    {
                        Title = title,
                        Link = link,
                        BodyTitle = bodyTitle,
                        Description = description,
                        ExpirationDate = expirationDate,
                        Document = content
                    };
                    (this.url + "/api/post")
                        .PutJsonToUrl(post, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Upload document")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public void UploadDocument(
                [Flow.ApiConnector.ParameterDisplayName("Parent Id")]int parentId, 
                [Flow.ApiConnector.ParameterDisplayName("Document")]StorageModel.Document document, 
                [Flow.ApiConnector.ParameterDisplayName("Document properties")]List<StorageModel.DocumentProperty> properties = null)
            {
                // The check runs before any session work and throws a plain Exception, so nothing
                // is sent for a missing document or missing data.
                if (document == null || document.Data == null)
                {
                    throw new Exception("Document cannot be null or empty");
                }

                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    // The title comes from the document's FileName. Properties may be null and are
                    // sent as given.
                    var file = new StorageModel.StorageDocument
                    {
                        Properties = properties,
                        ParentId = parentId,
                        Title = document.FileName
                    };
                    using (var ms = new System.IO.MemoryStream())
                    {
                        document.Data.CopyTo(ms);
                        // The bytes are copied from the stream's current position onward.
                        file.Content = ms.ToArray();
                    }
                    (this.url + "/api/document").PostJsonToUrl(file, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Update document")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public void UpdateDocument(
                [Flow.ApiConnector.ParameterDisplayName("ID")]string id,
                [Flow.ApiConnector.ParameterDisplayName("Document")]StorageModel.Document document, 
                [Flow.ApiConnector.ParameterDisplayName("Document properties")] List<StorageModel.DocumentProperty> properties = null)
            {
                // Same check as UploadDocument. The update addresses the document by its string Id
                // and sets no ParentId.
                if (document == null || document.Data == null)
                {
                    throw new Exception("Document cannot be null or empty");
                }

                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    var file = new StorageModel.StorageDocument
                    {
                        Id = id,
                        Properties = properties,
                        Title = document.FileName
                    };
                    using (var ms = new System.IO.MemoryStream())
                    {
                        document.Data.CopyTo(ms);
                        file.Content = ms.ToArray();
                    }
                    (this.url + "/api/updatedocument").PutJsonToUrl(file, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete Node")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(true)]
            public void DeleteNode([Flow.ApiConnector.ParameterDisplayName("ID")]int ids)
            { 
                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    (url + "/api/nodes/" + ids).DeleteFromUrl("*/*", webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete document")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(true)]
            public void DeleteDocument([Flow.ApiConnector.ParameterDisplayName("ID")]string ids)
            {
                // The string id is appended to the path as given, with no encoding.
                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    (url + "/api/deletedocument/" + ids).DeleteFromUrl("*/*", webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get documents from node")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<StorageModel.StorageDocument> GetDocumentsFromNode([Flow.ApiConnector.ParameterDisplayName("ID")]string ids)
            {
                return WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    // GETs the documents under the given node and deserialises the JSON into
                    // StorageDocument objects.
                    var documents = (this.url + "/api/documentfromnode/" + ids)
                        .GetJsonFromUrl(webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()))
                        .FromJson<List<StorageModel.StorageDocument>>();

                    return Task.FromResult(documents);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Posts")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public List<StorageModel.Post> GetDocumentsFromNode()
            { 
                // This overload shares its name with the one above, but it lists posts from the
                // post list endpoint.
                return WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    var posts = (url + "/api/postlist")
                        .GetJsonFromUrl(webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()))
                        .FromJson<List<StorageModel.Post>>();
                    return Task.FromResult(posts);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Change node for document")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public void ChangeNodeForDocument(
                [Flow.ApiConnector.ParameterDisplayName("Node Id")]int nodeId,
                [Flow.ApiConnector.ParameterDisplayName("Document id")] string docId)
            { 
                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    // Pairs the target node with the document so the service can move the document
                    // there.
                    var data = new StorageModel.DocumentHelper { NodeId = nodeId, DocumentId = docId };
                    (this.url + "/api/changenodedocument/")
                        .PutJsonToUrl(data, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete Post")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(true)]
            public void DeletePost([Flow.ApiConnector.ParameterDisplayName("Post Id")]int id)
            { 
                WorkAsync(adminSession =>
                {
                    // The post id is appended to the delete path, and the response is ignored.
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    (url + "/api/deletepost/" + id).DeleteFromUrl("*/*", webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Update Post")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(true)]
            public void UpdatePost(
                [Flow.ApiConnector.ParameterDisplayName("Post Id")] int id,
                [Flow.ApiConnector.ParameterDisplayName("Title")]string title,
                [Flow.ApiConnector.ParameterDisplayName("Expiration date")] DateTime? expirationDate,
                [Flow.ApiConnector.ParameterDisplayName("Document")]StorageModel.Document document = null,
                [Flow.ApiConnector.ParameterDisplayName("Link")]string link = null,
                [Flow.ApiConnector.ParameterDisplayName("Body title")]string bodyTitle = null,
                [Flow.ApiConnector.ParameterDisplayName("Description")]string description = null)
            { 
                // Builds the post like UploadPost but with its Id and sends it with PUT. Without a
                // document, an empty StorageDocument is sent in its place.
                WorkAsync(adminSession =>
                {
                    var sittingKey = adminSession.FlowSession.SittingKey;
                    var content = new StorageModel.StorageDocument();
                    if (document != null && document.Data != null)
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            document.Data.CopyTo(ms);
                            content.Content = ms.ToArray();
                            content.Title = document.FileName;
                        }
                    }

                    var post = new StorageModel.Post
                    {
                        Id = id,
                        Title = title,
                        Link = link,
                        BodyTitle = bodyTitle,
                        Description = description,
                        ExpirationDate = expirationDate,
                        Document = content
                    };
                    (this.url + "/api/updatepost/")
                        .PutJsonToUrl(post, webReq => webReq.Headers.Add("SITTING_KEY", sittingKey.ToString()));
                    return Task.FromResult(0);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// User profile maintenance, passwords, per-user custom properties and per-user connector
        /// settings.
        /// </summary>
        [DisplayName("Users"), Description("Operations for managing Flow users"), Flow.ApiConnector.TreeIcon("icon-users")]
        public class Users : FlowOperations
        {
            public Users(FlowCredentials credentials) : base(credentials)
            {

            }
            /// <summary>
            /// Caller-facing user record. ToSharedUserProfile copies every field, mapping
            /// AdAuthenticated to AdAuthenticate. PasswordHash is passed through without hashing,
            /// so this record must already hold a hash, not a password.
            /// </summary>
            public class FlowConnectorUserProfile
            {
                public string Login { get; set; }
                public string FullName { get; set; }
                public bool Active { get; set; }
                public DC.SharedAccessLevel AccessLevel { get; set; }
                public string Group { get; set; }
                public DC.SharedUserType Type { get; set; }
                public string PasswordHash { get; set; }
                public string Language { get; set; }
                public string Email { get; set; }
                public bool AdSynced { get; set; }
                public bool AdAuthenticated { get; set; }
                public Guid VersionIdentifier { get; set; }
                public string Culture { get; set; }

                public SharedUserProfile ToSharedUserProfile()
                {
                    return new SharedUserProfile(Login)
                    {
                        AccessLevel = AccessLevel,
                        Active = Active,
                        FullName = FullName,
                        Type = Type,
                        Group = Group,
                        Login = Login,
                        Language = Language,
                        AdSynced = AdSynced,
                        AdAuthenticate = AdAuthenticated,
                        Email = Email,
                        PasswordHash = PasswordHash,
                        VersionIdentifier = VersionIdentifier,
                        Culture = Culture
                    };
                }
            }

            /// <summary>
            /// The ParameterPattern on the flag accepts text ending in a braced expression, or
            /// ending in true or false in any letter case.
            /// </summary>
            [DisplayName("Add new User")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddUser([Optional][Flow.ApiConnector.ParameterDisplayName("Name")] string fullName,
                [Flow.ApiConnector.ParameterDisplayName("Active")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isActive,
                [Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Access level")] string accessLevel,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Group")] string group,
                [Flow.ApiConnector.ParameterDisplayName("Type")] string type, 
                [Optional][Flow.ApiConnector.ParameterDisplayName("Password")] string password,
                [Flow.ApiConnector.ParameterDisplayName("Email")] string email,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Language")] string language,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Culture")] string culture)
            {
                // delegate to AddUserAD automatically setting parameters for none AD Sync users
                return AddUserAD(fullName,
                    isActive,
                    username,
                    accessLevel,
                    group,
                    type,
                    password,
                    email,
                    language,
                    false, 
                    false,
                    culture);
            }

            [DisplayName("Update User")]
            [Flow.ApiConnector.ApiMethod]
            public bool UpdateUser([Optional][Flow.ApiConnector.ParameterDisplayName("Name")] string fullName,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("Active")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isActive,
                [Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Access level")] string accessLevel,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Group")] string group,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Type")] string type,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Email")] string email,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Language")] string language,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("AD Synced")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isAdSynced,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("Use AD for authentication")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isAdAuthenticated,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Culture")] string culture)
            {
                // Loads the existing profile through GetUserProfileWithId and returns false for an
                // unknown user. The supplied values are then merged into that profile, which is
                // saved.
                return WorkAsync(async (adminSession) =>
                {
                    var customUser = await GetUserProfileWithId(adminSession, username);

                    if (customUser == null)
                    {
                        return false;
                    }

                    SharedAccessLevel parsedAccessLevel;
                    // An unparseable access level falls back to Explicit, but the fallback is
                    // stored only when accessLevel is non-empty: "bogus" becomes Explicit, while
                    // "" keeps the stored level.
                    if (!Enum.TryParse(accessLevel, out parsedAccessLevel))
                    {
                        parsedAccessLevel = SharedAccessLevel.Explicit;
                    }

                    SharedUserType parsedUserType;
                    // The same rule applies to type: unknown text becomes User, and empty text
                    // keeps the stored type.
                    if (!Enum.TryParse(type, out parsedUserType))
                    {
                        parsedUserType = SharedUserType.User;
                    }

                    var languages = await adminSession.EnvironmentConfigurationSession.GetLanguages();
                    // Matches the language by name or by code and takes the first match.
                    var lang = languages.FirstOrDefault(l => l.Name == language || l.Code == language);

                    // These three flags always end up equal to the supplied values. The if only
                    // skips assignments that would change nothing.
                    if (customUser.Active != isActive)
                    {
                        customUser.Active = isActive;
                    }
                    if (customUser.AdAuthenticate != isAdAuthenticated)
                    {
                        customUser.AdAuthenticate = isAdAuthenticated;
                    }
                    if (customUser.AdSynced != isAdSynced)
                    {
                        customUser.AdSynced = isAdSynced;
                    }

                    // Each text field keeps its stored value when its argument is null or empty.
                    customUser.FullName = string.IsNullOrEmpty(fullName) ? customUser.FullName : fullName;
                    customUser.AccessLevel = string.IsNullOrEmpty(accessLevel) ? customUser.AccessLevel : parsedAccessLevel;
                    customUser.Group = string.IsNullOrEmpty(group) ? customUser.Group : group;
                    customUser.Type = string.IsNullOrEmpty(type) ? customUser.Type : parsedUserType;
                    customUser.Email = string.IsNullOrEmpty(email) ? customUser.Email : email;
                    // Unlike the other text fields, Language is always reassigned: an empty or
                    // unmatched argument stores an empty string, which clears the user's language.
                    customUser.Language = lang?.Code ?? string.Empty;
                    customUser.Culture = string.IsNullOrEmpty(culture) ? customUser.Culture : culture;

                    return await adminSession.BasicAdminSession.SaveUserProfile(customUser) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add user with AD settings")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddUserAD([Optional][Flow.ApiConnector.ParameterDisplayName("Name")] string fullName,
                [Flow.ApiConnector.ParameterDisplayName("Active")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isActive,
                [Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Access level")] string accessLevel,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Group")] string group,
                [Flow.ApiConnector.ParameterDisplayName("Type")] string type,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Password")] string password,
                [Flow.ApiConnector.ParameterDisplayName("Email")] string email,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Language")] string language,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("AD Synced")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")] bool isAdSynced,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("Use AD for authentication")]
                [Flow.ApiConnector.ParameterPattern("{.*}$|(?i:(?:false)|(?:true))$")]
                bool isAdAuthenticated,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Culture")] string culture)
            {
                return WorkAsync(async (adminSession) =>
                {
                    SharedAccessLevel parsedAccessLevel;
                    // Unlike UpdateUser, the fallbacks always apply here: an empty or unknown
                    // access level gives Explicit, and an empty or unknown type gives User.
                    if (!Enum.TryParse(accessLevel, out parsedAccessLevel))
                    {
                        parsedAccessLevel = SharedAccessLevel.Explicit;
                    }
                    SharedUserType parsedUserType;
                    if (!Enum.TryParse(type, out parsedUserType))
                    {
                        parsedUserType = SharedUserType.User;
                    }

                    var languages = await adminSession.EnvironmentConfigurationSession.GetLanguages();
                    var lang = languages.FirstOrDefault(l => l.Name == language || l.Code == language);

                    // A new password is stored as a hash from HashProvider.ComputeHash, and an
                    // empty password leaves the hash null. A null culture becomes an empty string,
                    // and an unmatched language becomes an empty code.
                    var sharedProfile = new SharedUserProfile(username)
                    {
                        FullName = fullName,
                        Active = isActive,
                        AccessLevel = parsedAccessLevel,
                        Group = group,
                        Type = parsedUserType,
                        Email = email,
                        AdSynced = isAdSynced,
                        PasswordHash = string.IsNullOrEmpty(password) ? null : ElbeRix.Cryptography.HashProvider.ComputeHash(password),
                        AdAuthenticate = isAdAuthenticated,
                        Language = lang?.Code ?? string.Empty,
                        Culture = culture ?? string.Empty
                    };

                    return await adminSession.BasicAdminSession.SaveUserProfile(sharedProfile) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Add or update user from record")]
            [Flow.ApiConnector.ApiMethod]
            public bool AddUser(FlowConnectorUserProfile userProfile)
            {
                // The record is saved as given, with no language lookup and no hashing. A null
                // record throws inside the task.
                return WorkAsync(async adminSession => await adminSession.BasicAdminSession.SaveUserProfile(userProfile.ToSharedUserProfile()) ?? false).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Set or Change Password")]
            [Flow.ApiConnector.ApiMethod]
            public bool ChangePassword([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Optional][Flow.ApiConnector.ParameterDisplayName("Password")] string currentPassword,
                [Flow.ApiConnector.ParameterDisplayName("New Password")] string newPassword,
                [Flow.ApiConnector.ParameterDisplayName("Re New Pasword")] string reNewPassword)
            {
                
                return WorkAsync(async (adminSession) =>
                {
                    // An unknown user gives false before any password checks run.
                    var customUser = await GetUserProfileWithId(adminSession, username);

                    if (customUser == null)
                    {
                        return false;
                    }

                    // A current password must be given exactly when the user already has a hash. A
                    // user without a password who supplies one fails, and so does a user with a
                    // hash who leaves it empty. Both cases throw "Wrong password!".
                    if (string.IsNullOrEmpty(currentPassword) != string.IsNullOrEmpty(customUser.PasswordHash))
                    {
                        throw new Exception("Wrong password!");
                    }

                    // VerifyHash runs only when the user has a hash, and by this point the
                    // presence check guarantees a current password was supplied.
                    if (!string.IsNullOrEmpty(customUser.PasswordHash) && !ElbeRix.Cryptography.HashProvider.VerifyHash(currentPassword, customUser.PasswordHash))
                    {
                        throw new Exception("Wrong password!");
                    }

                    // The new passwords are compared only after the current password has passed,
                    // using ordinal string equality.
                    if (newPassword != reNewPassword)
                    {
                        throw new Exception("Passwords did not match!");
                    }

                    // An empty new password removes the password. For example, a user without a
                    // hash, with an empty current password and new and repeated passwords both "",
                    // is saved with a null hash.
                    customUser.PasswordHash = string.IsNullOrEmpty(newPassword) ? null : ElbeRix.Cryptography.HashProvider.ComputeHash(newPassword);

                    return await adminSession.BasicAdminSession.SaveUserProfile(customUser) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Delete user")]
            [Flow.ApiConnector.ApiMethod]
            public bool DeleteUser([Flow.ApiConnector.ParameterDisplayName("User ID")] string username)
            { 
                // The profile to delete is identified by login alone.
                return WorkAsync(async adminSession => (await adminSession.BasicAdminSession.DeleteUserProfile(new SharedUserProfile(username))) ?? false).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get user by User ID")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public SharedUserProfile GetUserByUserID([Flow.ApiConnector.ParameterDisplayName("User ID")] string username)
            {
                // Returns null when no profile's login matches the id, ignoring case.
                return WorkAsync(async adminSession => await GetUserProfileWithId(adminSession, username)).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get Access Levels"), Description("Gets the possible access levels"), Flow.ApiConnector.ApiMethod, Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetAccessLevels()
            {
                // Lists the enum names locally, without calling the server.
                return Enum.GetNames(typeof(SharedAccessLevel));
            }

            [DisplayName("Get Types"), Description("Gets the possible User Types"), Flow.ApiConnector.ApiMethod, Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetUserTypes()
            {
                // Lists the enum names locally, without calling the server.
                return Enum.GetNames(typeof(SharedUserType));
            }

            [DisplayName("Get users")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public IEnumerable<SharedUserProfile> GetUsers()
            {
                return WorkAsync(async (adminSession) =>
                {
                    // Returns the profile sequence exactly as the server gives it.
                    return await adminSession.BasicAdminSession.GetUserProfiles();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get user groups")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public string[] GetUserGroups()
            {
                return WorkAsync(async (adminSession) =>
                {
                    // Materialises the server's group names into an array.
                    return (await adminSession.BasicAdminSession.GetUserGroups()).ToArray();
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Set value of property on user")]
            [Flow.ApiConnector.ApiMethod]
            public bool SetValueOfPropertyOnUser([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Property name")] string propertyName,
                [Flow.ApiConnector.ParameterDisplayName("Value")] string value)
            {
                return WorkAsync(async adminSession =>
                {
                    // setting all to uppercase as Flow restriction
                    username = username.ToUpper();
                    // The list is fetched with the upper-cased user id, so the lookup and the
                    // saved entries use that form.
                    var customUserProperties =
                        await adminSession.BasicAdminSession.GetCustomUserProperties(username);

                    // Matches on name and the upper-cased login with exact equality, so a stored
                    // entry whose login differs in case is not found, and a new entry is appended.
                    var customUserProperty =
                        customUserProperties.Find(p => p.Name == propertyName && p.Login == username);

                    if (customUserProperty != null)
                    {
                        customUserProperty.Value = value;
                    }
                    else
                    {
                        customUserProperties.Add(new SharedCustomUserProperty
                        {
                            Login = username,
                            Name = propertyName,
                            Value = value
                        });
                    }

                    // The whole list, including entries that were not changed, is sent back in one
                    // save.
                    return await adminSession.BasicAdminSession.SaveCustomUserProperties(customUserProperties) ?? false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Get value of property on user")]
            [Flow.ApiConnector.ApiMethod]
            public string GetValueOfPropertyOnUser([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Property name")] string propertyName)
            {
                return WorkAsync(async adminSession =>
                {
                    var customUserProperties =
                        await adminSession.BasicAdminSession.GetCustomUserProperties(username);

                    // Takes the first property with the name, whatever its Login. The user id is
                    // not upper-cased here, unlike SetValueOfPropertyOnUser.
                    var userProperty = customUserProperties.FirstOrDefault(p => p.Name == propertyName);

                    // A missing property reads as an empty string, not null.
                    return userProperty == null ? string.Empty : userProperty.Value;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            [DisplayName("Set connector properties for user")]
            [Flow.ApiConnector.ApiMethod]
            public bool SetConnectorUserSettings([Flow.ApiConnector.ParameterDisplayName("User ID")] string username,
                [Flow.ApiConnector.ParameterDisplayName("Connector name")] string connectorInstance,
                [Flow.ApiConnector.ParameterDisplayName("Connector username")] string connectorUserName,
                [Optional]
                [Flow.ApiConnector.ParameterDisplayName("Connector password")] string password)
            {
                return WorkAsync(async adminSession =>
                {
                    var userConnectorSettings =
                        await adminSession.BasicAdminSession.GetConnectorUserSettings(username);

                    // Finds the existing setting by exact connector instance name.
                    var setting =
                        userConnectorSettings.Find(userSettings => userSettings.ConnectorInstance == connectorInstance);

                    if (setting != null)
                    {
                        setting.Username = connectorUserName;
                        // An empty password stores an empty string, which clears any stored
                        // password. Any other password is AES-encrypted with the shared secret
                        // from Crypto.GetSharedSecret.
                        setting.PasswordEncrypted = string.IsNullOrEmpty(password) ? string.Empty : ElbeRix.Cryptography.Crypto.EncryptStringAES(password, ElbeRix.Cryptography.Crypto.GetSharedSecret(ElbeRix.Cryptography.Crypto.SharedSecret.NCPROTOCOL));
                    }
                    else
                    {
                        var encryptedPass = string.IsNullOrEmpty(password) ? string.Empty : ElbeRix.Cryptography.Crypto.EncryptStringAES(password, ElbeRix.Cryptography.Crypto.GetSharedSecret(ElbeRix.Cryptography.Crypto.SharedSecret.NCPROTOCOL));
                        // A new setting records the connector instance, the user, the connector
                        // username, null for the fourth argument, and the encrypted password.
                        var newSetting = new SharedConnectorUserSettings(connectorInstance,
                        username, connectorUserName, null, encryptedPass);
                        userConnectorSettings.Add(newSetting);
                    }

                    // The whole per-user settings list is saved at once, and a null answer maps to
                    // false.
                    return await adminSession.BasicAdminSession.SaveConnectorUserSettings(userConnectorSettings) ??
                           false;
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            private async Task<SharedUserProfile> GetUserProfileWithId(IAdminSession adminSession, string id)
            {
                // Servers whose first version number is at least 6 and whose second is at least 15
                // get the filtered GetUserProfilesWithId query: 6.15 and 6.20 use it, while 6.14
                // loads every profile instead. Both branches pick the first profile whose Login
                // equals the id, ignoring case.
                if (adminSession.FlowSession.FlowServerContact.ServerInfo.VersionFirstPosition >= 6
                    && adminSession.FlowSession.FlowServerContact.ServerInfo.VersionSecondPosition >= 15)
                {
                    return (await adminSession.BasicAdminSession.GetUserProfilesWithId(id)).FirstOrDefault(profile => profile.Login.Equals(id, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    return (await adminSession.BasicAdminSession.GetUserProfiles()).FirstOrDefault(profile => profile.Login.Equals(id, StringComparison.OrdinalIgnoreCase));
                }
            }
        }

        /// <summary>
        /// Schedule information for workflows, reported with workflow names resolved from the
        /// server objects.
        /// </summary>
        [DisplayName("Workflows")]
        public class Workflows : FlowOperations
        {
            public Workflows(FlowCredentials credentials) : base(credentials)
            {

            }
            /// <summary>
            /// One schedule entry. Start and End are reported in UTC when the schedule carries
            /// offset-aware times.
            /// </summary>
            public struct ScheduleInformation
            {
                public string Name { get; set; }
                public bool Enable { get; set; }
                public DateTime Start { get; set; }
                public DateTime End { get; set; }
                public bool HasEnd { get; set; }
                public string MachineUser { get; set; }
                public string Status { get; set; }
            }

            [DisplayName("Get Information Schedule Workflows")]
            [Flow.ApiConnector.ApiMethod]
            [Flow.ApiConnector.HasSideEffects(false)]
            public IEnumerable<ScheduleInformation> GetScheduleWorkflow()
            {
                return WorkAsync(async (adminSession) =>
                {
                    // Reloads the server objects before the lookup below, so schedule names
                    // resolve against freshly loaded objects.
                    await adminSession.WorkflowAdminSession.ReloadServerObjects(false);

                    // The name falls back to "<no name>" when the schedule's server object is
                    // unknown. Start and End prefer the offset-aware values converted to UTC, and
                    // otherwise use the plain values. Select is deferred, so these lookups run
                    // when the caller enumerates the result, and they still go through the same
                    // session object.
                    return (await adminSession.BasicAdminSession.GetScheduleConfigurations()).Select(sw => new ScheduleInformation
                    {
                        Enable = sw.Enable,
                        Name = adminSession.WorkflowAdminSession.GetServerObjectOrNull(sw.ServerObjectIdentifier)?.MetaData.Name ?? "<no name>",
                        End = sw.EndTz?.ToUniversalTime().DateTime ?? sw.End,
                        HasEnd = sw.HasEnd,
                        MachineUser = sw.MachineUser,
                        Start = sw.StartTz?.ToUniversalTime().DateTime ?? sw.Start,
                        Status = sw.Status
                    });
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
    }
}
