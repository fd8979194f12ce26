using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Menu access rules and cleanup of menus that refer to workflows.
  /// </summary>
  public interface IMenuConfigurationService
  {
    /// <summary>
    /// Call this when a workflow is removed so that menus do not keep references to it.
    /// </summary>
    void RemoveWorkflowReferences(Guid serverWorkflowIdentifier);

    /// <summary>
    /// if current user has any role that's required for a specific menu return true
    /// if user does not require roles given menu item return always true
    /// if user does not have any roles return false
    /// </summary>
    bool UserCanUseMenu(SharedFlowMenuConfiguration menuConfiguration, ServerUser user);
  }
}
