using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the menu configuration administration calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IMenuConfigurationAdminServer <TSitting>
    {
        Task<FlowServerResponse<SharedFlowMenuConfiguration>> GetMenuConfiguration(TSitting sitting, Guid menuConfigurationIdentifier);
        Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> GetMenuConfigurations(TSitting sitting);
        Task<FlowServerResponse<bool?>> SaveMenuConfiguration(TSitting sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration);
        Task<FlowServerResponse<bool?>> RemoveMenuConfiguration(TSitting sitting, Guid menuConfigurationIdentifier);
    }
}
