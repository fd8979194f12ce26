/*
 * Contract for a view that lists environment connector configurations and shows an error reason.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    public interface IAddNewConnectorView
    {
        void Init(IEnumerable<SharedConnectorConfiguration> availableEnvironmentConnectors);

        void ShowError(string errorReason);
    }
}
