/*
 * Adapts a System.DirectoryServices SearchResult to ISearchResult, exposing each named property as
 * a single object or null.
 */
using ElbeRix.Flow.Server.Services.ADSync;
using System.DirectoryServices;
using System.Linq;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
  public class SearchResultWrapper : ISearchResult
  {
    private readonly SearchResult searchResult;

    public SearchResultWrapper(SearchResult searchResult)
    {
      this.searchResult = searchResult;
    }

    public object GetProperty(string name)
    {
      var result = searchResult.Properties.Contains(name) || searchResult.Properties[name].Count == 1;
      if (!result) return null;
      // A present property yields only its first value, and any further values are ignored.
      return searchResult.Properties[name][0];
    }
  }
}
