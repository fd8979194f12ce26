/*
 * Queues events from producers for EventProcessorService. Each RegisterEvent_ method serializes
 * its payload into an awaiting SharedEvent. The event is stored only when a configuration with
 * that name points at a workflow version; otherwise it is dropped. GetEventConfigurations merges
 * stored configurations with one placeholder per Events member and attaches the start parameter
 * schema each workflow will receive. RegisterEndWorkflowEvent updates monitoring data for a
 * workflow instance and decides whether the end of the workflow counts as an End_Workflow event.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.Telemetry;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.AssemblyApi;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class EventRegistrerService : IEventRegistrerService
    {

        #region Fields
        private readonly IEventSource _eventSource;
        private readonly IMonitoredApplicationSource _monitoredApplicationSource;
        private readonly ISerializer _serializer;
        private readonly IProcessService _processService;
        private readonly ITelemetry _telemetry;
        #endregion Fields
        #region Constructors
        public EventRegistrerService(
            IEventSource eventSource,
            IMonitoredApplicationSource monitoredApplicationSource,
            ISerializer serializer,
            IProcessService processService, ITelemetry telemetry)
        {
            _eventSource = eventSource;
            _monitoredApplicationSource = monitoredApplicationSource;
            _serializer = serializer;
            _processService = processService;
            _telemetry = telemetry;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Always returns true; a failure can only surface as an exception from the event source.
        /// </summary>
        public bool SetEventConfiguration(SharedEventConfiguration config)
        {
            _eventSource.SetEventConfiguration(config);

            return true;
        }

        public void RegisterEvent_AddUser(SharedUserProfile profile)
        {
            SaveEventSourceToDataBase(profile, EventProcessorService.Events.Add_User);
        }

        public void RegisterEvent_DeviceStatus(SharedDeviceStatusEvent deviceEvent)
        {
            SaveEventSourceToDataBase(deviceEvent, EventProcessorService.Events.Device_Status_Changed);
        }

        public void RegisterEvent_RemoveUser(SharedUserProfile profile)
        {
            SaveEventSourceToDataBase(profile, EventProcessorService.Events.Remove_User);
        }

        public void RegisterEvent_LogPoint(SharedLogPoint logPoint)
        {
            SaveEventSourceToDataBase(logPoint, EventProcessorService.Events.Log_Point);
        }

        public void RegisterEvent_StartWorkflow(SharedWorkflowEvent eventData, Guid workflowIdentifier)
        {
            // Telemetry is recorded before the configuration check, so the start is tracked even
            // when no workflow is configured and nothing is queued.
            _telemetry.TrackWorkflowStart(eventData, workflowIdentifier);
            SaveEventSourceToDataBase(eventData, EventProcessorService.Events.Start_Workflow);
        }

        public void RegisterEvent_EndWorkflow(SharedWorkflowEvent eventData, Guid workflowIdentifier)
        {
            // As for the start: tracked even when the event is then dropped.
            _telemetry.TrackWorkflowEnd(eventData, workflowIdentifier);
            SaveEventSourceToDataBase(eventData, EventProcessorService.Events.End_Workflow);
        }

        public void RegisterEvent_Handover(SharedHandoverEvent eventData)
        {
            SaveEventSourceToDataBase(eventData, EventProcessorService.Events.Handover);
        }

        public void RegisterEvent_HelpRequest(SharedHelpRequest eventData)
        {
            SaveEventSourceToDataBase(eventData, EventProcessorService.Events.Help_Request);
        }

        /// <summary>
        /// The eventSource parameter is the payload, not a source. The type's member name, for
        /// example "Add_User", is matched to stored names ignoring case, the same test
        /// EventProcessorService repeats when it runs the event.
        /// </summary>
        private void SaveEventSourceToDataBase(object eventSource, EventProcessorService.Events eventType)
        {
            var eventTypeName = eventType.ToString();
            // Each registration reads the full configuration list again, so a configuration change
            // applies to the next registered event.
            var eventConfig = _eventSource.GetEventConfigurations().FirstOrDefault(c => c.EventName.Equals(eventTypeName, StringComparison.InvariantCultureIgnoreCase));
            if (eventConfig != null && eventConfig.WorkflowVersionIdentifier != Guid.Empty)
            {
                //Register
                _eventSource.RegisterEvent(new SharedEvent
                {
                    Id = Guid.NewGuid(),
                    EventName = eventTypeName,
                    Status = SharedEvent.EventStatus.awaiting,
                    Timestamp = DateTime.Now,
                    Data = _serializer.Serialize(eventSource)
                });
            }
        }

        /// <summary>
        /// Example: if only "Log_Point" is stored with a workflow, Union keeps that stored entry
        /// (first-sequence items come first and later duplicates are skipped) and adds seven empty
        /// placeholders, giving eight entries. EventComparer is case-sensitive, so a stored
        /// "log_point" would appear beside a placeholder "Log_Point".
        /// </summary>
        public List<SharedEventConfiguration> GetEventConfigurations()
        {
            var fixedList = Enum.GetNames(typeof(EventProcessorService.Events)).Select(e => new SharedEventConfiguration() { EventName = e, WorkflowVersionIdentifier = Guid.Empty });
            var configurationList = _eventSource.GetEventConfigurations();
            var union = configurationList.Union(fixedList, new EventComparer()).ToList();

            // Each schema uses the type and variable name that EventProcessorService passes as the
            // workflow's input. Names not listed, such as differently cased ones, keep
            // StartParameters as loaded.
            union.ForEach(c =>
            {
                switch (c.EventName)
                {
                    case "Add_User":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedUserProfile), "Profile")));
                            break;
                        }
                    case "Remove_User":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedUserProfile), "Profile")));
                            break;
                        }
                    case "Log_Point":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedLogPoint), "LogPoint")));
                            break;
                        }
                    case "Start_Workflow":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedWorkflowEvent), "Workflow")));
                            break;
                        }
                    case "End_Workflow":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedWorkflowEvent), "Workflow")));
                            break;
                        }
                    case "Help_Request":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedHelpRequest), "HelpRequest")));
                            break;
                        }
                    case "Handover":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedHandoverEvent), "Handover")));
                            break;
                        }
                    case "Device_Status_Changed":
                        {
                            c.StartParameters = VariableSchema.Create(Monads.Yield(DLLConverter.Convert(typeof(SharedDeviceStatusEvent), "DeviceStatus")));
                            break;
                        }
                }
            });

            // A true key sorts first, so the listed names come in this fixed order. Any other
            // names follow in union order, since LINQ ordering is stable.
            return union
                .OrderByDescending(c => c.EventName.Equals("Start_Workflow"))
                .ThenByDescending(c => c.EventName.Equals("End_Workflow"))
                .ThenByDescending(c => c.EventName.Equals("Add_User"))
                .ThenByDescending(c => c.EventName.Equals("Remove_User"))
                .ThenByDescending(c => c.EventName.Equals("Log_Point"))
                .ThenByDescending(c => c.EventName.Equals("Handover"))
                .ThenByDescending(c => c.EventName.Equals("Device_Status_Changed"))
                .ThenByDescending(c => c.EventName.Equals("Help_Request")).ToList();
        }

        /// <summary>
        /// Example: with no ProcessIdentity, isActualEnd is true. With an identity, it is true only
        /// when AllTasksAreDone reports every task finished; otherwise monitoring is updated
        /// without an end time and no end event is raised.
        /// </summary>
        public async ValueTask RegisterEndWorkflowEvent(Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, ServerFlowObject serverFlowObject)
        {
            var isActualEnd = !workflowEvent.ProcessIdentity.HasValue || _processService.AllTasksAreDone(workflowEvent.ProcessIdentity.Value);

            // Monitoring is touched only for flow objects whose metadata opts in; the end-event
            // decision below applies either way.
            if (serverFlowObject.Metadata.GetShouldParticipateInMonitoring())
            {
                DateTime? endTime = null;
                if (isActualEnd)
                {
                    endTime = DateTime.Now;
                }

                // Variables are wrapped as string trinkets so the process-id calculation can read
                // them as a trinket space; the computed id keys the monitored instance.
                var exVariables = workflowEvent.Variables.ToDictionary(
                                v => v.Key,
                                v => (Trinket)StringTrinket.Create(v.Value));

                //Calculate the identity of the instance
                var instanceIdentity = await _processService.GetCalculatedProcessId(
                                workflowIdentifier,
                                workflowEvent.ProcessIdentity,
                                new ReadOnlyDictionaryTrinketSpace(exVariables));

                // Keyed by the flow object's identifier and the calculated instance id; a null
                // EndTimeOrNull records the instance without an end time.
                _monitoredApplicationSource.RegisterOrUpdateInstance(serverFlowObject.Identifier, new SharedMonitoringApplicationInstance()
                {
                    StartTime = workflowEvent.StartTime,
                    InstanceIdenfier = instanceIdentity,
                    EndTimeOrNull = endTime,
                    PublicProperties = workflowEvent.Variables.ToDictionary(v => v.Key, v => v.Value)
                });
            }

            // RegisterEvent_EndWorkflow also tracks telemetry, so a suppressed or unfinished end
            // is neither tracked nor queued.
            if (isActualEnd && !workflowEvent.SuppressSystemEvent)
            {
                RegisterEvent_EndWorkflow(workflowEvent, workflowIdentifier);
            }
        }

        #endregion Public Methods
        #region Private Classes
        /// <summary>
        /// Lets Union treat a stored configuration and a placeholder with the same name as one
        /// entry.
        /// </summary>
        private class EventComparer : IEqualityComparer<SharedEventConfiguration>
        {
            #region Public Methods

            /// <summary>
            /// Compares only EventName with ordinal, case-sensitive string equality; two nulls are
            /// equal.
            /// </summary>
            public bool Equals(SharedEventConfiguration? x, SharedEventConfiguration? y) => x?.EventName == y?.EventName;

            /// <summary>
            /// A null object hashes to 0; a non-null object with a null EventName throws here.
            /// </summary>
            public int GetHashCode(SharedEventConfiguration obj) => obj?.EventName.GetHashCode() ?? 0;

            #endregion Public Methods
        }
        #endregion Private Classes
    }
}
