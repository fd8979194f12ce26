/*
 * Wraps an account-management user principal so it can be synced like other directory users. The
 * four name fields come straight from the principal. Any other attribute is looked up first in the
 * underlying directory entry's property collection, then by reflection on the principal.
 */
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AdSyncUser : AdSyncUserBase
    {
        private readonly UserPrincipal _principal;
        private readonly PropertyCollection _properties;

        /// <summary>
        /// The base login is built from the account name upper-cased with spaces turned into
        /// underscores, so "jo smith" reaches the schemer as "JO_SMITH".
        /// </summary>
        public AdSyncUser(UserPrincipal principal) : base(UserLoginSchemer.GetSchemedUserLogin(principal.SamAccountName.ToUpper().Replace(" ", "_"), false), true)
        {
            _principal = principal;
            // The property collection is captured once here and reused by every GetProperty call.
            _properties = ((DirectoryEntry)_principal.GetUnderlyingObject()).Properties;
        }

        public override string AccountName
        {
            get { return _principal.SamAccountName; }
        }

        public override string GivenName
        {
            get { return _principal.GivenName; }
        }

        public override string Surname
        {
            get { return _principal.Surname; }
        }

        public override string EmailAddress
        {
            get { return _principal.EmailAddress; }
        }

        public override object GetProperty(string propertyName)
        {
            if (_properties.Contains(propertyName))
            {
                // PropertyValueCollection.Value gives a single object, or an array when the
                // attribute holds several values.
                return _properties[propertyName].Value;
            }

            var prop = _principal.GetType().GetProperty(propertyName);
            // Type.GetProperty matches the name case-sensitively; a found value comes back as its
            // string form, and a missing property or null value comes back as null.
            return prop?.GetValue(_principal, null)?.ToString();
        }
    }
}
