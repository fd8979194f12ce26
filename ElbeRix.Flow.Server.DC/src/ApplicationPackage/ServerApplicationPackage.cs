/*
 * Mutable data holder for a server-side application package. It carries identity, names, folder
 * Guid, a locked flag with a hashed key and two encrypted lock keys, metadata, and lists of
 * connector configurations, portal tab codes, custom properties and role trees.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ServerApplicationPackage
    {
        public string Title { get; set; }
        public Guid FolderIdentifier { get; set; }
        /// <summary>
        /// Starts as an empty list, as do the other three list properties, so a new instance can be
        /// appended to at once; a setter can still assign null.
        /// </summary>
        public List<SharedApplicationPackageConnector> ConnectorConfigurations { get; set; } = new List<SharedApplicationPackageConnector>();
        public string HashedKey { get; set; }
        public Guid Identifier { get; set; }
        public bool Locked { get; set; }
        public string MasterEncryptedLockKey { get; set; }
        public string Name { get; set; }
        public List<Guid> PortalTabsCodes { get; set; } = new List<Guid>();
        public List<SharedCustomProperty> Properties { get; set; } = new List<SharedCustomProperty>();
        public List<SharedRoleTree> RoleGroups { get; set; } = new List<SharedRoleTree>();
        public string UserEncryptedLockKey { get; set; }
        public SharedApplicationPackageMetaData MetaData { get; set; }
    }
}
