/*
 * Converts the CRM service's RetrieveAllEntitiesResponse into the connector's own CrmMetaEntity
 * and CrmMetaAttribute objects. The public method walks the entities in the response. Each one
 * becomes a CrmMetaEntity whose attributes are read one by one and then sorted, and picklist,
 * status and state attributes also get their option lists. Labels missing in the user's language
 * are replaced with CrmMetaInfo.NONE_VALUE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.MetadataService;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;


namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {
    public class CrmMetaReaderService {
        /// <summary>
        /// OfType keeps only EntityMetadata items and skips anything else in CrmMetadata; the
        /// entities keep the order of the response.
        /// </summary>
        public static List<CrmMetaEntity> ReadEntityMetadata(RetrieveAllEntitiesResponse entitiesResponse) {
            return (
                from entityMetadata in entitiesResponse.CrmMetadata.OfType<EntityMetadata>()
                select ReadEntityMetadata(entityMetadata)
                ).ToList();
        }

        #region Private Methods
        private static CrmMetaEntity ReadEntityMetadata(EntityMetadata entityMetadata) {
            var displayName = entityMetadata.DisplayName.UserLocLabel != null ? entityMetadata.DisplayName.UserLocLabel.Label : CrmMetaInfo.NONE_VALUE;
            // The typed from clause casts each element of Attributes to AttributeMetadata, so an
            // element of another type throws InvalidCastException rather than being skipped.
            var crmMetaEntity = new CrmMetaEntity {
                Name = entityMetadata.LogicalName,
                DisplayName = displayName,
                IsCustomEntity = entityMetadata.IsCustomEntity.Value,
                IsCustomizable = entityMetadata.IsCustomizable.Value,
                PrimaryKey = entityMetadata.PrimaryKey,
                CrmMetaAttributes = (
                        from AttributeMetadata attributeMetadata in entityMetadata.Attributes
                        select ReadAttributeMetadata(attributeMetadata)
                    ).ToList()
            };

            // Attributes with a null DisplayName come first and the rest compare ordinally, so
            // case matters: "Zip" sorts before "account" because uppercase letters have lower code
            // points.
            crmMetaEntity.CrmMetaAttributes.Sort((x, y) => {
                if (x.DisplayName == null && y.DisplayName == null) {
                    return 0;
                }

                if (x.DisplayName == null) {
                    return -1;
                }

                if (y.DisplayName == null) {
                    return 1;
                }

                return string.Compare(x.DisplayName, y.DisplayName, StringComparison.Ordinal);
            });
            return crmMetaEntity;
        }

        private static CrmMetaAttribute ReadAttributeMetadata(AttributeMetadata attributeMetadata) {
            string displayName = attributeMetadata.DisplayName.UserLocLabel != null ? attributeMetadata.DisplayName.UserLocLabel.Label : CrmMetaInfo.NONE_VALUE;
            // A missing default value is stored as NONE_VALUE; otherwise the ToString form of the
            // value is kept.
            var defaultValue = attributeMetadata.DefaultValue != null ? attributeMetadata.DefaultValue.ToString() : CrmMetaInfo.NONE_VALUE;
            // CrmType takes the ToString of the attribute type value, which is the string that
            // CrmMetaAttribute's Type and flag properties switch on.
            var crmMetaAttribute = new CrmMetaAttribute() {
                Name = attributeMetadata.LogicalName,
                CrmType = attributeMetadata.AttributeType.Value.ToString(),
                DisplayName = displayName,
                IsCustomField = attributeMetadata.IsCustomField.Value,
                RequiredLevel = attributeMetadata.RequiredLevel.Value.ToString(),
                ValidForCreate = attributeMetadata.ValidForCreate.Value,
                ValidForUpdate = attributeMetadata.ValidForUpdate.Value,
                ValidForRead = attributeMetadata.ValidForRead.Value,
                DefualtValue = defaultValue,
                AttributeOptions = ReadAttributeOptionsMetadata(attributeMetadata)
            };
            return crmMetaAttribute;
        }

        private static List<CrmMetaAttributeOption> ReadAttributeOptionsMetadata(AttributeMetadata attributeMetadata) {
            // The three option-bearing kinds are checked in turn, and any other attribute gets an
            // empty list, never null.
            if (attributeMetadata is PicklistAttributeMetadata) {
                return ReadOptions((attributeMetadata as PicklistAttributeMetadata).Options);
            }
            if (attributeMetadata is StatusAttributeMetadata) {
                return ReadOptions((attributeMetadata as StatusAttributeMetadata).Options);
            }
            if (attributeMetadata is StateAttributeMetadata) {
                return ReadOptions((attributeMetadata as StateAttributeMetadata).Options);
            }

            return new List<CrmMetaAttributeOption>();
        }

        /// <summary>
        /// Each option's integer value is copied as is and its label falls back to NONE_VALUE,
        /// keeping the source order.
        /// </summary>
        private static List<CrmMetaAttributeOption> ReadOptions(IEnumerable<Option> stateOptions) {
            return (
                from Option o in stateOptions
                select new CrmMetaAttributeOption() {
                    Description = o.Label.UserLocLabel != null ? o.Label.UserLocLabel.Label : CrmMetaInfo.NONE_VALUE,
                    OptionValue = o.Value.Value
                }
                ).ToList();
        }


        #endregion
    }
}
