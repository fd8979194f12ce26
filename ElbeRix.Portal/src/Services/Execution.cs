/*
 * Serves data source reads by posting them to the Flow server as workflow data requests and
 * turning the returned table into portal rows. All three interfaces lead into the one private Run,
 * so plain and paginable requests share one path; a plain request just has no page, sort or group.
 * Run builds the query settings, posts them with the session's sitting key through FlowServerApi,
 * then copies the output table row by row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Portal.DTO.DataSource;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Portal.Services.Execution
{
    /// <summary>Reads a data source (all rows, or the page a paginable request names).</summary>
    public interface IExecutionService
    {
        DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecution);
    }

    /// <summary>Reads one page of a data source, with the total row count.</summary>
    public interface IPaginableExecutionService
    {
        PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto dataSourceExecution);
    }

    /// <summary>Reads one page of a portal query data source.</summary>
    public interface IPaginableQueryExecutionService
    {
        PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto dataSourceExecution);
    }

    /// <summary>
    /// Runs data sources of type "Workflow" on the Flow server (api/Portal/DataSource/PortalDataSourceGetWorkflowData):
    /// the workflow's table output, searched, sorted and paged by the server from the query settings built here.
    /// </summary>
    public class ExecutionService : IExecutionService, IPaginableExecutionService, IPaginableQueryExecutionService
    {
        /// <summary>
        /// Enums are written as their names. Writing the anonymous settings object and reading it
        /// back with this same serializer converts it into the shared settings type.
        /// </summary>
        private static readonly JsonSerializer SettingsWriter = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });
        private readonly FlowServerApi server;

        public ExecutionService(FlowServerApi server)
        {
            this.server = server ?? throw new ArgumentNullException(nameof(server));
        }

        public DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecution) => Run(dataSourceExecution);

        public PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto dataSourceExecution) => Run(dataSourceExecution);

        private PaginableDataSourceExecutionResultDto Run(DataSourceExecutionDto dto)
        {
            // Any other type is refused before the session is read; a "Query" request, for
            // example, throws NotSupportedException.
            if (!string.Equals(dto.DataSourceType, "Workflow", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException($"Data source type '{dto.DataSourceType}' is not served: this portal reads data source workflows only.");
            }

            var session = dto.Session ?? throw new InvalidOperationException("The data source request carries no session.");
            // Null for a plain request, so every page value below falls back to 0 or null.
            var page = dto as PaginableDataSourceExecutionDto;
            // Filters set by other portlets become equality conditions next to the user's search.
            var search = (dto.Search ?? new List<SearchPredicateDto>())
                .Concat((dto.RowFilter ?? new Dictionary<string, string>()).Select(f => new SearchPredicateDto { Key = f.Key, Value = f.Value, Editor = "String", Operator = "EqualTo", Logic = "And" }))
                .ToList();
            // A plain request sends PageNumber and PageSize 0 with no sort or group. An empty
            // search list is sent as null rather than as an empty list.
            var querySettings = JObject.FromObject(new { PageNumber = page?.PageNumber ?? 0, PageSize = page?.PageSize ?? 0, Search = search.Count == 0 ? null : search, Sort = page?.Sort, Group = page?.Group }, SettingsWriter)
                .ToObject<SharedQuerySettings>(SettingsWriter);
            var request = new SharedDataSourceWorkflowRequest
            {
                WorkflowIdentifier = dto.WorkflowId,
                OutputVariableName = dto.OutputVariable,
                PortletId = dto.PortletId,
                RefreshWorkflowCache = dto.RefreshWorkflowCache,
                LanguageCode = session.LanguageCode,
                QuerySettings = querySettings,
                ExternalCredentials = new List<SharedExternalCredential>()
            };
            var response = server.PostResult<SharedDataSourceWorkflowResponse>("DataSource/PortalDataSourceGetWorkflowData", session.SittingKey, request);

            // SkipTotal forces Total to 0 whatever the server counted; a missing response or count
            // also gives 0.
            var result = new PaginableDataSourceExecutionResultDto { Total = page != null && page.SkipTotal ? 0 : response?.TotalCount ?? 0 };
            var table = response?.Output;
            if (table != null)
            {
                foreach (var values in table.Rows)
                {
                    var row = new RowDto();
                    for (var i = 0; i < table.Columns.Count; i++)
                    {
                        // Short rows are padded. With columns A, B, C and values [1, null], the
                        // row gets A=1, B=DBNull, C=DBNull, and values beyond the column count are
                        // dropped.
                        row[table.Columns[i]] = i < values.Count ? values[i] ?? DBNull.Value : DBNull.Value;
                    }

                    result.Rows.Add(row);
                }
            }

            return result;
        }
    }
}
