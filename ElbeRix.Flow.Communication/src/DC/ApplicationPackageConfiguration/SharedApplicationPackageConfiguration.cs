/*
 * Holds a full application package: identity, folder, title, lock flag, metadata, and the
 * connectors, portal tabs, portal state, custom properties and role trees that belong to it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageConfiguration
    {
        /// <summary>
        /// Each entry pairs a mapped connector name with a new one.
        /// </summary>
        public List<SharedApplicationPackageConnector> ConnectorConfigurations { get; set; }
        public Guid FolderIdentifier { get; set; }
        public Guid Identifier { get; set; }
        public bool Locked { get; set; }
        public SharedApplicationPackageMetaData MetaData { get; set; }
        public string Name { get; set; }
        public List<TabBaseViewModel> PortalTabs { get; set; }
        public SharedApplicationPackagePortalState PortaleState { get; set; }
        public List<SharedCustomProperty> Properties { get; set; }
        /// <summary>
        /// Each tree's InheritChildren decides whether a granted role also grants the roles below
        /// it.
        /// </summary>
        public List<SharedRoleTree> RoleGroups { get; set; }
        public string Title { get; set; }
    }
}
