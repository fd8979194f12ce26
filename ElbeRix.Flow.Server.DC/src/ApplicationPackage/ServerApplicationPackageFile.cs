/*
 * Bundles what one application package consists of: the package, its flow objects and their
 * versions, server folders, menus, portal tab JSON and connector infos, a string-to-string
 * connector mapping and a list of version Guids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ServerApplicationPackageFile
    {
        /// <summary>
        /// Same type as ServerApplicationPackage below; nothing here links the two, so each must be
        /// set on its own.
        /// </summary>
        public ServerApplicationPackage ApplicationPackageFolder { get; set; }
        public List<ServerFlowObject> FlowServerObjects { get; set; }
        public List<SharedFlowServerObjectVersion> FlowServerObjectsVersions { get; set; }
        public Dictionary<string, string> ImportConnectorsMapping { get; set; }
        /// <summary>
        /// Only this collection starts as an empty list; every other one here is null until
        /// assigned, so readers must check for null.
        /// </summary>
        public List<SharedFlowMenuConfiguration> Menus { get; set; } = new List<SharedFlowMenuConfiguration>();
        public List<ServerPortalTabConnectorInfo> PortalTabsConnectorInfos { get; set; }
        public string PortalTabsJson { get; set; }
        public ServerApplicationPackage ServerApplicationPackage { get; set; }
        public List<SharedFlowServerFolder> ServerFolders { get; set; }
        public List<Guid> VersionsOutOfApplicationPackage { get; set; }
    }
}
