using System;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.AD;
using ElbeRix.Flow.Connector.Flow;
using ElbeRix.Flow.Connector.Google;
#if ABSENT_CONNECTORS
using ElbeRix.Flow.Connector.IFSApplications;
#endif
using ElbeRix.Flow.Connector.IFSApplications10;
using ElbeRix.Flow.Connector.Primavera;
using ElbeRix.Flow.Connector.SharePoint;
#if ABSENT_CONNECTORS
using ElbeRix.Flow.Connector.WebService;
using ElbeRix.Flow.Connector.Rest;
#endif
using ElbeRix.Flow.Connector.M3;
using ElbeRix.Flow.Connector.SFTP;
using ElbeRix.Flow.Connector.FTP;
using ElbeRix.Flow.Connector.FileSystem;
using ElbeRix.Flow.Connector.Siox;
using ElbeRix.Flow.Connector.ModbusTCP;
using ElbeRix.Flow.Connector.TableOperations;
using ElbeRix.Flow.Connector.BarTender;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Connector.OPCUA;
using ElbeRix.Framework.Serialization;
#if ABSENT_CONNECTORS
using ElbeRix.Flow.Connector.Rest.XMReality;
#endif
using ElbeRix.Flow.Connector.SAP.DCOM;
using ElbeRix.Flow.Connector.SAP.NET;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    /// <summary>
    /// Maps a connector type name to the metadata service that can describe its operations, always
    /// wrapped in an in-process LocalClient.
    /// </summary>
    internal class ConnectorMetadataServiceClientFactory
    {
        /// <summary>
        /// connectorType must match the full type name exactly, case included; any name not listed
        /// falls to the default branch and is treated as a custom API connector.
        /// </summary>
        public IWcfClient<IApiConnectorMetadataService> GetClient(string connectorType, Guid? connectorIdOrNull, IConnectorSource connectorSource, IXmlConnectorInfoProvider xmlConnectorInfoProvider, ISerializer serializer)
        {
            switch (connectorType)
            {
                case "ElbeRix.Flow.Connector.AD.ADConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.AD.MetadataService());

                // FileSystem is routed through GetObsoleteClient instead of being built inline;
                // both paths return the same service for this name.
                case "ElbeRix.Flow.Connector.FileSystem.FileSystemConnector":
                    return GetObsoleteClient(connectorType);

                case "ElbeRix.Flow.Connector.Flow.FlowConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Flow.MetadataService());

                case "ElbeRix.Flow.Connector.Google.GoogleConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Google.MetadataService());

                // The IFS 9 and IFS 10 connectors share the class name IFSApplicationsConnector
                // and differ only by namespace, so the full name is needed to tell them apart.
#if ABSENT_CONNECTORS
                case "ElbeRix.Flow.Connector.IFSApplications.IFSApplicationsConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new IFS9MetadataService());
#endif

                case "ElbeRix.Flow.Connector.IFSApplications10.IFSApplicationsConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new IFS10MetadataService());

                case "ElbeRix.Flow.Connector.Primavera.PrimaveraConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Primavera.MetadataService());

                case "ElbeRix.Flow.Connector.SharePoint.SharePointConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.SharePoint.MetadataService());

                // The two SAP connectors likewise share the name SAPConnector and are told apart
                // by namespace alone.
                case "ElbeRix.Flow.Connector.SAP.DCOM.SAPConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.SAP.DCOM.BAPIMetadataService());

                case "ElbeRix.Flow.Connector.SAP.NET.SAPConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.SAP.NET.BAPIMetadataService());

                // Wrapped connectors need the connector source and info provider because their
                // concrete type is loaded at run time from the stored configuration.
                case "ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper":
                    return new LocalClient<IApiConnectorMetadataService>(new WrappedConnectorMetadataService(connectorSource, xmlConnectorInfoProvider));

#if ABSENT_CONNECTORS
                case "ElbeRix.Flow.Connector.WebService.WebServiceConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.WebService.MetadataService());

                case "ElbeRix.Flow.Connector.Rest.RestConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Rest.MetadataService());

                // Only the M3 REST service takes the serializer; the other services are built
                // without arguments.
                case "ElbeRix.Flow.Connector.Rest.M3.M3RestConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Rest.M3.M3RestMetadataService(serializer));
#endif

                case "ElbeRix.Flow.Connector.M3.M3Connector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.M3.M3MetadataService());

                case "ElbeRix.Flow.Connector.SFTP.SFTPConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.SFTP.MetadataService());

                case "ElbeRix.Flow.Connector.FTP.FTPConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.FTP.MetadataService());

                case "ElbeRix.Flow.Connector.Siox.SioxConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Siox.MetadataService());

                case "ElbeRix.Flow.Connector.ModbusTCP.ModbusTCPConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.ModbusTCP.MetadataService());

                case "ElbeRix.Flow.Connector.TableOperations.TableOperationsConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.TableOperations.MetadataService());

                case "ElbeRix.Flow.Connector.BarTender.BarTenderConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.BarTender.BarTenderMetadataService());

                case "ElbeRix.Flow.Connector.OPCUA.OPCUAConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.OPCUA.OPCUAMetadataService());

#if ABSENT_CONNECTORS
                case "ElbeRix.Flow.Connector.Rest.XMReality.XMRealityConnector":
                    return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.Rest.XMReality.MetadataService());
#endif

                // An unknown or misspelled type name never fails here; the error shows up later,
                // when the custom service cannot resolve the stored connector.
                default:
                    return new LocalClient<IApiConnectorMetadataService>(new CustomApiConnectorMetadataService(connectorSource, xmlConnectorInfoProvider));
            }
        }

        /// <summary>
        /// Returns null for any name other than the FileSystem connector, so a caller must only
        /// pass names it already knows this method handles.
        /// </summary>
        private IWcfClient<IApiConnectorMetadataService> GetObsoleteClient(string connectorType)
        {
            if (connectorType == "ElbeRix.Flow.Connector.FileSystem.FileSystemConnector")
            {
                return new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.FileSystem.MetadataService());
            }
            return null;
        }
    }
}
