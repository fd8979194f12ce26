namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Brings a login from a directory or token into the server's form: upper case, and without its
    /// domain ("DOMAIN\user", "user@domain") unless the domain is to be kept.
    /// </summary>
    public static class UserLoginSchemer
    {
        public static string GetSchemedUserLogin(string login, bool includeDomain)
        {
            if (string.IsNullOrEmpty(login))
            {
                return login;
            }

            if (!includeDomain)
            {
                var slash = login.LastIndexOf('\\');
                if (slash >= 0)
                {
                    login = login.Substring(slash + 1);
                }

                var at = login.IndexOf('@');
                if (at > 0)
                {
                    login = login.Substring(0, at);
                }
            }

            return login.ToUpperInvariant();
        }
    }
}
