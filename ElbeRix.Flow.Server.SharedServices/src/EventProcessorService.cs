/*
 * Takes one queued event per call and marks it as being processed. It then finds the configuration
 * whose name matches the event name, ignoring case. If that configuration names a workflow
 * version, the event's serialized data is turned back into the shared type for that event. The
 * workflow is then run synchronously as the configured login's user, with the object passed under
 * a fixed variable name. The event ends with status done or error. The Events names are the same
 * strings EventRegistrerService stores events under, so both classes must agree on them.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Serialization;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.AssemblyApi;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class EventProcessorService : IEventProcessorService
    {
        /// <summary>
        /// Thrown inside the try, so this text is stored as the event's error message rather than
        /// escaping to the caller.
        /// </summary>
        public const string CONFIG_MISSING_LOGIN = "There needs to be a login setup for the workflow for it to be executed";
        /// <summary>
        /// Static, so every instance in the process shares it; a second caller's GetNewEvent runs
        /// only after the first caller has set its event to being_processed.
        /// </summary>
        private static readonly object synclock = new object();

        /// <summary>
        /// ProcessEvent uses both sources without null checks, so they must be supplied for it to
        /// run.
        /// </summary>
        private readonly IUserSource? _userSource;
        private readonly IEventSource? _eventSource;
        private ISerializer _serializer;
        private readonly IWorkflowRunnerService _workflowRunnerService;

        public EventProcessorService(IUserSource? userSource, IEventSource? eventSource, ISerializer serializer, IWorkflowRunnerService workflowRunnerService)
        {
            _userSource = userSource;
            _eventSource = eventSource;
            _serializer = serializer;
            _workflowRunnerService = workflowRunnerService;
        }

        /// <summary>
        /// Returns false only when the source has no event; an event that is run, skipped or
        /// recorded as an error all return true, so a caller can loop until false.
        /// </summary>
        public bool ProcessEvent()
        {
            SharedEvent? newEvent;
            lock (synclock)
            {
                newEvent = _eventSource.GetNewEvent();
                if (newEvent == null)
                    return false;

                _eventSource.SetEventStatus(newEvent.Id, SharedEvent.EventStatus.being_processed);
            }

            // This lookup sits outside the try, so an exception here leaves the event in
            // being_processed. A missing configuration or an empty workflow version skips the run,
            // and the event is marked done.
            var config = _eventSource.GetEventConfigurations().FirstOrDefault(c => c.EventName.Equals(newEvent.EventName, StringComparison.InvariantCultureIgnoreCase));

            try
            {
                if (config != null && config.WorkflowVersionIdentifier != Guid.Empty)
                {
                    // Checked before the user lookup, so a configuration with a workflow but no
                    // login is recorded as an error with CONFIG_MISSING_LOGIN.
                    if (config.Login == null)
                        throw new ArgumentException(CONFIG_MISSING_LOGIN);

                    // The result can be null; its Login and Language are read only when a run
                    // starts, so a null user then throws and is recorded as an error.
                    ServerUser user = _userSource.GetUserOrNull(config.Login);
                    // A factory rather than a value: the runner calls it with its own treasurer to
                    // build the start variables, and the packing kit argument is ignored by every
                    // branch below.
                    Func<ITreasurer, Framework.Serialization.IPackingKit, ITrinketSpace> input = null;

                    // Matching here is exact and case-sensitive, unlike the configuration lookup.
                    // A name with no case leaves input null, so the event is marked done without a
                    // run. Data is deserialized eagerly, so malformed data becomes an error
                    // status.
                    switch (newEvent.EventName)
                    {
                        case "Add_User":
                        case "Remove_User":
                            {
                                var profile = _serializer.Deserialize<SharedUserProfile>(newEvent.Data);
                                // The variable name must match the start parameter name
                                // EventRegistrerService.GetEventConfigurations gives the same
                                // event, here "Profile".
                                input = (t, p) => new TrinketDictionary("Profile", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedUserProfile), profile, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                        case "Log_Point":
                            {
                                var logPoint = _serializer.Deserialize<SharedLogPoint>(newEvent.Data);
                                input = (t, p) => new TrinketDictionary("LogPoint", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedLogPoint), logPoint, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                        case "Start_Workflow":
                        case "End_Workflow":
                            {
                                var workflowEvent = _serializer.Deserialize<SharedWorkflowEvent>(newEvent.Data);
                                input = (t, p) => new TrinketDictionary("Workflow", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedWorkflowEvent), workflowEvent, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                        case "Help_Request":
                            {
                                var helpRequest = _serializer.Deserialize<SharedHelpRequest>(newEvent.Data);
                                input = (t, p) => new TrinketDictionary("HelpRequest", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedHelpRequest), helpRequest, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                        case "Handover":
                            {
                                var handover = _serializer.Deserialize<SharedHandoverEvent>(newEvent.Data);
                                input = (t, p) => new TrinketDictionary("Handover", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedHandoverEvent), handover, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                        case "Device_Status_Changed":
                            {
                                var deviceEvent = _serializer.Deserialize<SharedDeviceStatusEvent>(newEvent.Data);
                                input = (t, p) => new TrinketDictionary("DeviceStatus", ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.ConvertToTrinket(typeof(SharedDeviceStatusEvent), deviceEvent, t, TableTrinketFactory.StoreInMemoryFactory()));
                                break;
                            }
                    }
                    // Runs the async call on the thread pool and blocks until that task finishes;
                    // GetResult rethrows a failure directly so the catch below records it.
                    if (input != null)
                        Task.Run(() => _workflowRunnerService.RunWorkflowAsync(user.Login, config.WorkflowVersionIdentifier, input, user.Language)).GetAwaiter().GetResult();
                }

                // Also reached when nothing was run, so skipped events end as done as well.
                _eventSource.SetEventStatus(newEvent.Id, SharedEvent.EventStatus.done);
            }
            catch (Exception ex)
            {
                // Only the message is kept; if this status call itself throws, the exception
                // leaves ProcessEvent.
                _eventSource.SetEventStatus(newEvent.Id, SharedEvent.EventStatus.error, ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Member names, through ToString, are the event name strings shared with
        /// EventRegistrerService; the numeric values are not used in this code.
        /// </summary>
        public enum Events
        {
            Add_User = 0,
            Remove_User = 1,
            Log_Point = 2,
            Start_Workflow = 3,
            End_Workflow = 4,
            Handover = 5,
            Device_Status_Changed = 6,
            Help_Request = 7
        }
    }
}
