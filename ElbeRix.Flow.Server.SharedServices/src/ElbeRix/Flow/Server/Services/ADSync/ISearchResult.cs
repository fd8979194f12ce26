/*
 * Directory entry lookup that returns the value stored under a property name.
 */
using System.DirectoryServices;

namespace ElbeRix.Flow.Server.Services.ADSync
{
  public interface ISearchResult
  {
    object GetProperty(string name);
  }
}
