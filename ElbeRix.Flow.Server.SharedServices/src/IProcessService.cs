using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Server.DC;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Manages process lifetime and process ids.
  /// </summary>
  public interface IProcessService
  {
    /// <summary>
    /// The process id may be computed from trinket values, so the result can depend on runtime
    /// data.
    /// </summary>
    ValueTask<string> GetCalculatedProcessId(Guid workflowIdentifier, Guid? processIdentity, ITrinketSpace trinketSpace);

    /// <summary>
    /// Checks if no tasks has the specific processId
    /// </summary>
    bool AllTasksAreDone(Guid processId);

    /// <summary>
    /// Removes a process from the repository.
    /// </summary>
    void RemoveProcess(Guid processId);

    /// <summary>
    /// Start a new process with a given id.
    /// </summary>
    ServerProcess Start(ServerSitting sitting, Guid workflowVersion, Guid processIdentity);
  }
}
