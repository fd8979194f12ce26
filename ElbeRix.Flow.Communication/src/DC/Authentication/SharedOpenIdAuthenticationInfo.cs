/*
 * Holds a user's OpenID access, identity and refresh tokens with the user name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedOpenIdAuthenticationInfo
    {
        public string AccessToken { get; set; }
        /// <summary>
        /// A DateTime, so unlike ExpireTime on connector info it carries no offset.
        /// </summary>
        public DateTime AccessTokenExpiration { get; set; }
        public string IdentityToken { get; set; }
        public string RefreshToken { get; set; }
        public string UserName { get; set; }
    }
}
