using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Portal.DTO.DataSource
{
    /// <summary>One row of a data source: column name to value.</summary>
    public class RowDto : Dictionary<string, object>
    {
    }

    public enum SortOrder
    {
        Asc,
        Desc
    }

    /// <summary>A column to sort or group by.</summary>
    public class SortPredicateDto
    {
        public string Code { get; set; }

        public SortOrder Order { get; set; }
    }

    /// <summary>A search condition on a column, or (with Predicates) a group of conditions joined by Logic.</summary>
    public class SearchPredicateDto
    {
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>String, NumberRange, DateRange or Bool.</summary>
        public string Editor { get; set; }

        /// <summary>EqualTo, NotEqual, GreaterThan, ..., Contains, StartsWith, IsNull, ...</summary>
        public string Operator { get; set; }

        /// <summary>And or Or.</summary>
        public string Logic { get; set; }

        public List<SearchPredicateDto> Predicates { get; set; }
    }

    /// <summary>Which data source a portlet reads: a data source workflow's table output, or a portal query.</summary>
    public class DataSourceExecutionDto
    {
        /// <summary>"Workflow" (WorkflowId + OutputVariable) or "Query" (QueryId).</summary>
        public string DataSourceType { get; set; }

        public Guid WorkflowId { get; set; }

        public string OutputVariable { get; set; }

        public Guid QueryId { get; set; }

        public int PortletId { get; set; }

        public bool RefreshWorkflowCache { get; set; }

        /// <summary>Column to value filters set by other portlets, e.g. "Id" -> "0001-0464".</summary>
        public Dictionary<string, string> RowFilter { get; set; }

        public List<SearchPredicateDto> Search { get; set; }

        /// <summary>Filters name only columns the data source has (the server skips the others).</summary>
        public bool CheckColumnsForFiltering { get; set; }

        public bool IgnoreExecutionCheck { get; set; }

        /// <summary>The caller's session, set by the service from the request; not part of the posted JSON.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public IWebSession Session { get; set; }
    }

    public class PaginableDataSourceExecutionDto : DataSourceExecutionDto
    {
        /// <summary>1-based; 0 or a page size of 0 reads every row.</summary>
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public bool SkipTotal { get; set; }

        public List<SortPredicateDto> Sort { get; set; } = new List<SortPredicateDto>();

        public SortPredicateDto Group { get; set; }
    }

    public class DataSourceExecutionResultDto
    {
        public List<RowDto> Rows { get; set; } = new List<RowDto>();
    }

    public class PaginableDataSourceExecutionResultDto : DataSourceExecutionResultDto
    {
        /// <summary>Rows matching the filters on all pages; 0 when SkipTotal was asked.</summary>
        public int Total { get; set; }
    }
}
