/*
 * Maps a directory group entry to a flat set of fields and writes such a set back. Get runs the
 * private constructor, which reads each attribute through ADProperties.GetProperty and trims
 * managedBy to a bare name. Save writes the fields back, rebuilds groupType from the GroupType
 * string and SecurityGroup, and turns the manager name back into a distinguished name through
 * ActiveDirectoryMethods.Users. GroupTypeName and IsSecure are derived on each read from the
 * GroupType string by the two lookup methods.
 */
using System;
using System.DirectoryServices;

namespace ElbeRix.Flow.Connector.AD
{
    public class ADGroupDetail
    {
        public string Description { get; set; }

        /// <summary>
        /// Set only by the private constructor, and Save does not write it.
        /// </summary>
        public string DistinguishedName { get; }

        public string EmailAddress { get; set; }

        public string GroupType { get; set; }

        /// <summary>
        /// Computed on every read. An unrecognized or null GroupType yields the GlobalGroup name.
        /// </summary>
        public string GroupTypeName
        { get => GetGroupNameByGroupType(this.GroupType).ToString(); }

        /// <summary>
        /// Derived from GroupType, while SecurityGroup is a separate stored flag that only Save
        /// reads; nothing here sets one from the other.
        /// </summary>
        public bool IsSecure
        { get => GetSecurityByGroupType(this.GroupType); }
        public string LoginName { get; set; }

        public string ManagedByName { get; set; }

        public string Notes { get; set; }

        public bool SecurityGroup { get; set; }

        internal ADGroupDetail()
        {
        }

        private ADGroupDetail(DirectoryEntry directoryGroup)
        {
            this.LoginName = ADProperties.GetProperty(directoryGroup, "sAMAccountName");
            this.EmailAddress = ADProperties.GetProperty(directoryGroup, "mail");
            this.Description = ADProperties.GetProperty(directoryGroup, "description");
            this.Notes = ADProperties.GetProperty(directoryGroup, "info");
            this.GroupType = ADProperties.GetProperty(directoryGroup, "groupType");
            this.DistinguishedName = ADProperties.GetProperty(directoryGroup, "distinguishedName");
            // Example: managedBy CN=Team Lead,OU=Staff,DC=corp is cut at the first comma and loses
            // CN=, giving Team Lead. Without a managedBy value, ManagedByName stays null.
            string property = ADProperties.GetProperty(directoryGroup, "managedBy");
            if (!string.IsNullOrEmpty(property))
            {
                string[] managerParts = property.Split(new char[] { ',' });
                this.ManagedByName = managerParts[0].Replace("CN=", "");
            }
        }

        /// <summary>
        /// Does nothing for a null entry. Otherwise it writes mail, description and info, then
        /// groupType, then managedBy.
        /// </summary>
        internal static void Save(DirectoryEntry directoryGroup, ADGroupDetail details, ActiveDirectoryMethods.ActiveDirectoryCredentials credentials)
        {
            if (directoryGroup != null)
            {
                ADProperties.SetProperty(directoryGroup, "mail", details.EmailAddress);
                ADProperties.SetProperty(directoryGroup, "description", details.Description);
                ADProperties.SetProperty(directoryGroup, "info", details.Notes);
                // Enum.TryParse accepts a name or a number string. When it fails, groupType keeps
                // the enum's default value, and that value is what gets written.
                Enum.TryParse<ActiveDirectoryMethods.GroupType>(details.GroupType, out ActiveDirectoryMethods.GroupType groupType);
                // SecurityGroup can only add the flag. A false SecurityGroup leaves the parsed
                // value as it is.
                ActiveDirectoryMethods.GroupType newGroupType = (!details.SecurityGroup ? groupType : groupType | ActiveDirectoryMethods.GroupType.SecurityGroup);
                // Going through uint and then int writes a value with the top bit set as a
                // negative number, the form the lookup methods compare against: 2147483650 becomes
                // -2147483646.
                ADProperties.SetProperty(directoryGroup, "groupType", ((int)(uint)newGroupType).ToString());
                // Only an exactly empty name clears managedBy. Any other value, null included,
                // goes to the user lookup, and a lookup returning null leaves managedBy unchanged.
                if (details.ManagedByName == "")
                {
                    ADProperties.SetProperty(directoryGroup, "managedBy", "");
                }
                else
                {
                    ADUserDetail managerDetail = (new ActiveDirectoryMethods.Users(credentials)).GetUserProperties(details.ManagedByName, new bool?(true));
                    if (managerDetail != null)
                    {
                        ADProperties.SetProperty(directoryGroup, "managedBy", managerDetail.DistinguishedName);
                    }
                }
            }
        }

        internal static ADGroupDetail Get(DirectoryEntry directoryGroup)
        {
            return new ADGroupDetail(directoryGroup);
        }

        /// <summary>
        /// Maps the stored number string to a group kind: 2 and -2147483646 give GlobalGroup, 4 and
        /// -2147483644 give DomainLocalGroup, and 8 and -2147483640 give UniversalGroup. Any other
        /// string, null included, falls back to GlobalGroup.
        /// </summary>
        internal static ActiveDirectoryMethods.GroupType GetGroupNameByGroupType(string groupType)
        {
            ActiveDirectoryMethods.GroupType result = ActiveDirectoryMethods.GroupType.GlobalGroup;
            switch (groupType)
            {
                case "2":
                    {
                        result = ActiveDirectoryMethods.GroupType.GlobalGroup;
                        break;
                    }
                case "4":
                    {
                        result = ActiveDirectoryMethods.GroupType.DomainLocalGroup;
                        break;
                    }
                case "8":
                    {
                        result = ActiveDirectoryMethods.GroupType.UniversalGroup;
                        break;
                    }
                case "-2147483640":
                    {
                        result = ActiveDirectoryMethods.GroupType.UniversalGroup;
                        break;
                    }
                case "-2147483646":
                    {
                        result = ActiveDirectoryMethods.GroupType.GlobalGroup;
                        break;
                    }
                case "-2147483644":
                    {
                        result = ActiveDirectoryMethods.GroupType.DomainLocalGroup;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// True only for the three negative strings. The positive ones and any other value, null
        /// included, give false.
        /// </summary>
        internal static bool GetSecurityByGroupType(string groupType)
        {
            bool isSecurityGroup = false;
            switch (groupType)
            {
                case "2":
                    {
                        isSecurityGroup = false;
                        break;
                    }
                case "4":
                    {
                        isSecurityGroup = false;
                        break;
                    }
                case "8":
                    {
                        isSecurityGroup = false;
                        break;
                    }
                case "-2147483640":
                    {
                        isSecurityGroup = true;
                        break;
                    }
                case "-2147483646":
                    {
                        isSecurityGroup = true;
                        break;
                    }
                case "-2147483644":
                    {
                        isSecurityGroup = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return isSecurityGroup;
        }
    }
}
