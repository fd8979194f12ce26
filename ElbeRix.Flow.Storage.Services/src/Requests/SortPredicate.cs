/*
 * A pair of Code and Order strings, with no route of its own.
 */
namespace ElbeRix.Flow.Storage.Services.Requests
{
    public class SortPredicate
    {
        public string Code { get; set; }
        
        public string Order { get; set; }
    }
}
