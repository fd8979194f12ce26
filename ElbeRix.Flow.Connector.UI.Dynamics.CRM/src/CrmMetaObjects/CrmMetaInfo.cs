/*
 * Holds the cached entity metadata for the connector. It is filled from a local XML file or,
 * failing that, from the CRM service, and a non-empty service result is then written back to that
 * file.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.CrmService;
using ElbeRix.Flow.Connector.Dynamics.CRM.Execute;
using ElbeRix.Flow.Connector.Dynamics.CRM.MetadataService;
using ElbeRix.Framework.DotNet;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {
    public class CrmMetaInfo {
        #region Constructor
        public CrmMetaInfo() {
            CrmMetaEntities = new List<CrmMetaEntity>();
        }
        #endregion

        #region Properties
        public List<CrmMetaEntity> CrmMetaEntities { get; set; }
        /// <summary>
        /// Counts as loaded only with at least one entity, so an empty list makes Load fetch again.
        /// </summary>
        public bool IsLoad => CrmMetaEntities != null && CrmMetaEntities.Any();
        #endregion

        #region Publik Methods

        /// <summary>
        /// Does nothing once entities exist. A missing or empty file leads to ReLoad, but an
        /// unreadable file throws instead of falling back to the service.
        /// </summary>
        public void Load(ElbeRix.Flow.Connector.Dynamics.CRM.CRM.CrmConnectionParameters connectionParameters) {
            if (IsLoad) {
                return;
            }

            // Try load from metadata file
            var crmMetaInfo = CrmMetaReaderFile.LoadCrmMetaInfo();
            if (crmMetaInfo != null && crmMetaInfo.IsLoad) {
                CrmMetaEntities = crmMetaInfo.CrmMetaEntities;
            } else {
                ReLoad(connectionParameters);
            }
        }

        /// <summary>
        /// Always queries the service and replaces the current entities, even when some are already
        /// loaded.
        /// </summary>
        public void ReLoad(ElbeRix.Flow.Connector.Dynamics.CRM.CRM.CrmConnectionParameters connectionParameters) {
            var crmExecutor = new CrmExecutor(connectionParameters);
            RetrieveAllEntitiesResponse entitiesResponse = crmExecutor.GetServiceEntityMetadata();
            CrmMetaEntities = CrmMetaReaderService.ReadEntityMetadata(entitiesResponse);

            // Save to metadata file
            if (IsLoad) {
                // Saving only non-empty results keeps an empty service answer from replacing a
                // good file.
                CrmMetaReaderFile.SaveCrmMetaInfo(this);
            }
        }

        #endregion


        public const string NONE_VALUE = "[NONE]";
    }
}
