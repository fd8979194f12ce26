/*
 * Keeps a process-wide, read-only list of synchronization services built from the connector
 * services the connector source reports. Each change builds a new list and swaps the reference, so
 * a caller that already holds SynchronizationServices keeps a list these methods never modify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    public class SynchronizationServiceProvider
    {
        public static IReadOnlyCollection<SynchronizationService> SynchronizationServices { get; private set; }
        
        private static readonly object UpdateLock = new object();

        /// <summary>
        /// Must run before AddConnectorService or RemoveConnectorService, because both read the
        /// current list and throw ArgumentNullException while it is still null. This method
        /// replaces the list without taking the lock.
        /// </summary>
        public static void Initialize(IConnectorSource connectorSource)
        {
            var connectorServiceEvents = new List<SynchronizationService>();
            connectorSource.GetConnectorServices()
                .ForEach(s => connectorServiceEvents.Add(new SynchronizationService(s.Id, s.DisplayName)));
            SynchronizationServices = connectorServiceEvents;
        }

        public static void AddConnectorService(Guid connectorService, string displayName)
        {
            lock (UpdateLock)
            {
                // No check is made for an existing entry, so adding the same id twice yields two
                // entries.
                SynchronizationServices = new List<SynchronizationService>(SynchronizationServices)
                {
                    new SynchronizationService(connectorService, displayName)
                };
            }
        }

        public static void RemoveConnectorService(Guid connectorService)
        {
            lock (UpdateLock)
            {
                // Removes every entry with this id; an unknown id produces a new list with the
                // same entries.
                var connectorServiceEvents =
                    SynchronizationServices.Where(service => service.ConnectorService != connectorService).ToList();
                SynchronizationServices = connectorServiceEvents;
            }
        }
    }
}
