/*
 * Maps a business segment name to the customer-process list shown for that segment. Unknown names
 * and "Not selected" give an empty list.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Model;

using ApplicationMetaDataListValues = ElbeRix.Flow.Designer.Model.ApplicationMetaDataListValues;
namespace ElbeRix.Flow.Designer.Services
{
    public static class MetaDataService
    {
        /// <summary>
        /// Matching uses C# string switch equality, which is exact and case-sensitive. For example,
        /// "Finance" returns CustomerProcessFinance, while "finance" returns an empty list.
        /// </summary>
        public static List<string> SelectBusinessSegmentList(string pbs)
        {
            var listBusinessSegment = new List<string>();

            switch (pbs)
            {
                // default sits together with "Not selected", so a null string, an unlisted name or
                // "Not selected" all produce a new empty list rather than null.
                default:
                case "Not selected":
                    listBusinessSegment = new List<string>();
                    break;
                case "Administration":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessAdministration;
                    break;
                case "Engineering":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessEngineering;
                    break;
                case "Finance":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessFinance;
                    break;
                case "Healthcare":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessHealthcare;
                    break;
                case "Logistics":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessLogistics;
                    break;
                case "Maintenance":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessMaintenance;
                    break;
                case "Manufacturing":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessManufacturing;
                    break;
                case "Other":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessOther;
                    break;
                case "Project":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessProject;
                    break;
                case "Purchasing":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessPurchasing;
                    break;
                case "Sales":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessSales;
                    break;
                case "Service":
                    listBusinessSegment = ApplicationMetaDataListValues.CustomerProcessesLists.CustomerProcessService;
                    break;
            }

            // For known segments, the list from ApplicationMetaDataListValues is returned as that
            // member supplies it; no copy is made here.
            return listBusinessSegment;
        }
    }
}
