/*
 * Routes a task configuration to the executor for its operation and reads entity metadata.
 * PickList goes to the picklist executor with the metadata service, Query and SingleRecordQuery go
 * to the query executor, and every other operation, NotSet included, falls through to the
 * non-query executor with the CRM service. A service is fetched from the connection parameters on
 * each call rather than held.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    using System;
    using System.Data;
    using MetadataService;
    using ElbeRix.Framework.Util;
    using TaskConfig;
    using CRM;

    public class CrmExecutor  {
        readonly CrmConnectionParameters crmConnectionParameters;

        public CrmExecutor(CrmConnectionParameters connectionParameters) {
            crmConnectionParameters = connectionParameters;
        }

        public DataTable ExecuteOperation(CrmTaskConfig taskConfig) 
        {
			if(taskConfig.Operation == CrmOperation.PickList) {
				return CrmPicklistExecutor.ExecutePickList(crmConnectionParameters.GetMetaDataService(), taskConfig);
			}
			
			if (taskConfig.Operation.In(CrmOperation.Query, CrmOperation.SingleRecordQuery)) {
                return CrmQueryExecutor.ExecuteQuery(crmConnectionParameters.GetCrmService(), taskConfig);
            }
            return CrmNonQueryExecutor.ExecuteNonQuery(crmConnectionParameters.GetCrmService(), taskConfig);
        }
        
        public RetrieveAllEntitiesResponse GetServiceEntityMetadata() {
            try
            {
                var service = crmConnectionParameters.GetMetaDataService();
                var metaRequest = new RetrieveAllEntitiesRequest
                {
                    MetadataItems = MetadataItems.All
                };
                // Requesting MetadataItems.All asks for every metadata item, so the response can
                // be large.
                return (RetrieveAllEntitiesResponse)service.Execute(metaRequest);
            }
            catch (Exception ex)
            {
                // The wrapper keeps the original failure as InnerException, and it also wraps a
                // failure to get the service or a failed cast.
                throw new Exception("Unable to read metadata from CRM metadata service.", ex);
            }
        }
    }
}
