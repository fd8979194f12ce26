/*
 * Holds paging values: a start index, a page size and an optional start id.
 */
namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class PostHelper
    {
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int? StartId { get; set; }
    }
}
