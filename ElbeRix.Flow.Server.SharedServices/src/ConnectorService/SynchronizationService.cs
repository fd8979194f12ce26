/*
 * Groups the five poll queues of one connector service, one per channel, under its id and display
 * name. GetDesignSession finds it by that id, and Reset resets all five queues.
 */
using System;
using System.Collections.Concurrent;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    public class SynchronizationService
    {

        public IPollIntegration Configuration { get; private set; }

        public IPollIntegration Miscellaneous { get; private set; }

        public IPollIntegration Execute { get; private set; }

        public IPollIntegration Metadata { get; private set; }

        /// <summary>
        /// Unlike the other four, Design has a public setter, so it can be replaced after
        /// construction.
        /// </summary>
        public IPollIntegration Design { get; set; }

        public SynchronizationService(Guid connectorService, string displayName)
        {
            ConnectorService = connectorService;
            ConnectorServiceName = displayName;
            Configuration = new PollIntegration();
            Miscellaneous = new PollIntegration();
            Execute = new PollIntegration();
            Metadata = new PollIntegration();
            Design = new PollIntegration();
        }

        public Guid ConnectorService { get; }

        public string ConnectorServiceName { get; }

        public void Reset()
        {
            Configuration.Reset();
            Metadata.Reset();
            Execute.Reset();
            Miscellaneous.Reset();
            Design.Reset();
        }
    }
}
