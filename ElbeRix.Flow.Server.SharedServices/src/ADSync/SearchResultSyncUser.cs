/*
 * Presents a UserSearchResult as an AdSyncUserBase. The base receives the result's FlowLogin and
 * the active flag, while the account name, name parts and email are read from the wrapped result
 * on every access.
 */
using ElbeRix.Flow.Server.Scripting;
using System.DirectoryServices;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
  public class SearchResultSyncUser : AdSyncUserBase
  {
    private readonly UserSearchResult _userSearchResult;

    public SearchResultSyncUser(UserSearchResult userSearchResult, bool active) : base(userSearchResult.FlowLogin, active)
    {
      _userSearchResult = userSearchResult;
    }

    public override string AccountName => _userSearchResult.SamAccountName;

    public override string GivenName => _userSearchResult.GivenName;

    public override string Surname => _userSearchResult.Surname;

    public override string EmailAddress => _userSearchResult.EmailAddress;

    /// <summary>
    /// Delegates to UserSearchResult, so that class handles "Enabled" and the lowercasing of names.
    /// </summary>
    public override object GetProperty(string propertyName)
    {      
      return _userSearchResult.GetProperty(propertyName);
    }
  }
}
