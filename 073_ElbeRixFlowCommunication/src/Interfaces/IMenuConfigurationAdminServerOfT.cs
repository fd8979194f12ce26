using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the MenuConfigurationAdmin calls, implemented by the server and called by its clients.</summary>
    public interface IMenuConfigurationAdminServer <TSitting>
    {
        Task<FlowServerResponse<SharedFlowMenuConfiguration>> GetMenuConfiguration(TSitting sitting, Guid menuConfigurationIdentifier);
        Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> GetMenuConfigurations(TSitting sitting);
        Task<FlowServerResponse<bool?>> SaveMenuConfiguration(TSitting sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration);
        Task<FlowServerResponse<bool?>> RemoveMenuConfiguration(TSitting sitting, Guid menuConfigurationIdentifier);
    }
}
