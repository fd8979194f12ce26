/*
 * Exposes a Microsoft Graph user to the sync as an AdSyncUserBase, mapping the account name to the
 * user principal name and the email to Mail. Arbitrary properties are resolved by name,
 * case-insensitively, in a fixed order: first the user's AdditionalData dictionary, then the User
 * object's public properties. Dotted names are walked segment by segment through nested objects.
 */
using System;
using System.Linq;
using Microsoft.Graph;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public partial class AzureAdSyncUser : AdSyncUserBase
    {
        private readonly User _user;

        public override string AccountName
        {
            get { return _user.UserPrincipalName; }
        }

        public override string GivenName
        {
            get { return _user.GivenName; }
        }

        public override string Surname
        {
            get { return _user.Surname; }
        }

        public override string EmailAddress
        {
            get { return _user.Mail; }
        }

        /// <summary>
        /// A property name with no dot is matched against the User type's own properties; a match
        /// whose value is null and a missing property both return null.
        /// </summary>
        public override object GetProperty(string propertyName)
        {
            // Try to find the property in AdditionalData first (handles custom Graph fields)
            var additionalDataKey = _user.AdditionalData?.Keys.FirstOrDefault(k =>
                string.Equals(k, propertyName, StringComparison.OrdinalIgnoreCase));

            if (additionalDataKey != null)
            {
                return _user.AdditionalData[additionalDataKey];
            }

            // If not in AdditionalData, try standard Graph API User object properties
            if (!propertyName.Contains(@".")) {
                var prop = _user.GetType().GetProperties()
                    .FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));

                if (prop == null)
                    return null;
                return prop.GetValue(_user);
            }
            else
            {
                // A name such as "x.y" splits into ["x", "y"]: x is read from the user, and y from
                // the value of x.
                string[] propertyPath = propertyName.Split('.');

                return GetNestedPropertyValue(_user, propertyPath);
            }
        }
        /// <summary>
        /// Stops with null as soon as a segment names no property or an intermediate value is null.
        /// Matching uses each current object's runtime type, so a segment can reach properties
        /// declared on a derived type.
        /// </summary>
        private object GetNestedPropertyValue(object obj, string[] propertyPath)
        {
            object currentObj = obj;

            foreach (var prop in propertyPath)
            {
                if (currentObj == null)
                    return null;

                var property = currentObj.GetType().GetProperties()
                    .FirstOrDefault(p => string.Equals(p.Name, prop, StringComparison.OrdinalIgnoreCase));

                if (property == null)
                    return null;

                currentObj = property.GetValue(currentObj);
            }

            return currentObj;
        }
    }
}
