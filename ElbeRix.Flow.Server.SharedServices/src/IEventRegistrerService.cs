using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Creates events for the log
  /// </summary>
  public interface IEventRegistrerService
  {
    /// <summary>
    /// Returns a list of all the <see cref="SharedEventConfiguration"/> after synchronization with available event triggers.
    /// </summary>
    List<SharedEventConfiguration> GetEventConfigurations();

    /// <summary>
    /// Register endworkflow event if needed.
    /// </summary>
    ValueTask RegisterEndWorkflowEvent(Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, ServerFlowObject serverFlowObject);

    /// <summary>
    /// Creates an event about new user profile added to system (not related to roles)
    /// </summary>
    void RegisterEvent_AddUser(SharedUserProfile profile);

    /// <summary>
    /// Creates an event about device status.
    /// </summary>
    void RegisterEvent_DeviceStatus(SharedDeviceStatusEvent deviceEvent);

    /// <summary>
    /// Creates an event about a workflow that will end
    /// </summary>
    void RegisterEvent_EndWorkflow(SharedWorkflowEvent eventData, Guid workflowId);

    /// <summary>
    /// Creates an event about a handover
    /// </summary>
    void RegisterEvent_Handover(SharedHandoverEvent eventData);

    /// <summary>
    /// Creates an event about a help request from a user
    /// </summary>
    void RegisterEvent_HelpRequest(SharedHelpRequest eventData);

    /// <summary>
    /// Creates an event from a log point
    /// </summary>
    void RegisterEvent_LogPoint(SharedLogPoint logPoint);

    /// <summary>
    /// Creates an event about a workflow that will start
    /// </summary>
    void RegisterEvent_StartWorkflow(SharedWorkflowEvent eventData, Guid workflowId);

    /// <summary>
    /// Creates or updates an event trigger.
    /// </summary>
    bool SetEventConfiguration(SharedEventConfiguration config);

    /// <summary>
    /// Creates an event when user is deleted.
    /// </summary>
    void RegisterEvent_RemoveUser(SharedUserProfile sharedUserProfile);
  }
}
