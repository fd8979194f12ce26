/*
 * Reads one directory user through ISearchResult. The constructor copies the account name, mail
 * and name parts into readonly fields, turning missing values into empty strings, and derives a
 * Flow login. ToAdSyncUser and GetProperty then expose the user to sync code.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.Services.ADSync;
using System;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
  public class UserSearchResult : IAdUserPrincipal
  {
    public const string MAIL = "mail";
    public const string SAM_ACCOUNT_NAME = "SamAccountName";
    public const string NAME = "name";
    public const string GIVEN_NAME = "givenName";
    public const string SURNAME = "sn";


    public readonly string SamAccountName;
    public readonly string GivenName;
    public readonly string Surname;
    public readonly string EmailAddress;
    public readonly string FlowLogin;
    private readonly ISearchResult searchResult;
    

    public UserSearchResult(ISearchResult searchResult)
    {
      this.searchResult = searchResult;
      SamAccountName = GetPropertyToStringOrEmptyString(SAM_ACCOUNT_NAME);
      EmailAddress = GetPropertyToStringOrEmptyString(MAIL);
      GivenName = GetPropertyToStringOrEmptyString(GIVEN_NAME);
      Surname = GetPropertyToStringOrEmptyString(SURNAME);

      // The account name is upper-cased and its spaces become underscores before UserLoginSchemer
      // runs, so "ab cd" becomes "AB_CD".
      FlowLogin = UserLoginSchemer.GetSchemedUserLogin(SamAccountName.ToUpper().Replace(" ", "_"), false);

      if (string.IsNullOrEmpty(GivenName) && string.IsNullOrEmpty(Surname))
      {
        // This fallback splits "name" on spaces when both name parts are empty. "A B C" gives
        // given name A and surname B, and a single word becomes the surname only.
        var fullNameSplited = GetPropertyToStringOrEmptyString(NAME).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        if (fullNameSplited.Length >= 2)
        {
          GivenName = fullNameSplited[0];
          Surname = fullNameSplited[1];
          return;
        }

        if (fullNameSplited.Length == 1)
        {
          Surname = fullNameSplited[0];
        }
      }
    }
    

    public Scripting.AdSyncUserBase ToAdSyncUser()
    {
      // The user is active unless bit 0x0002 is set, and a missing value counts as 0. So 512 gives
      // active and 514 gives inactive.
      var active = (((int?)searchResult.GetProperty("useraccountcontrol") ?? 0) & 0x0002) == 0;

      return new SearchResultSyncUser(this, active);
    }

    public object GetProperty(string propertyName)
    {
      // "Enabled" is computed from the same bit and returned as "True" or "False"; any other name
      // is lowercased before the lookup.
      if ("Enabled" == propertyName)
        return ((((int?)searchResult.GetProperty("useraccountcontrol") ?? 0) & 0x0002) == 0).ToString();

      return searchResult.GetProperty(propertyName.ToLower());
    }

    private string GetPropertyToStringOrEmptyString(string propertyName)
    {
      var result = searchResult.GetProperty(propertyName);

      if (result == null)
        return "";

      return result.ToString();
    }
  }
}
