/*
 * A plain key and value string pair, with no route of its own.
 */
namespace ElbeRix.Flow.Storage.Services.Requests
{
    public class SearchPredicate
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
