/*
 * Converts an Active Directory user entry into flat string, bool and int fields and writes such a
 * set back. Get runs the private constructor, which reads attributes through
 * ADProperties.GetProperty, terminal services settings through the entry's native COM object, and
 * the expiry and password dates through ADSI. Save writes the same attributes, resolves a manager
 * name to a distinguished name through ActiveDirectoryMethods.Users, prepares the home folder,
 * toggles the disabled flag and renames the entry last. AccountExpiry moves between short-date and
 * file-time strings across the setter, the constructor and Save, and several optional steps
 * swallow their exceptions.
 */
using System;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector.AD
{
    public class ADUserDetail
    {
        /// <summary>
        /// Holds a short date string set by the constructor, a file-time number string or
        /// never-expires number set through the property, an empty string, or null. Save handles
        /// each form.
        /// </summary>
        private string _accountExpiry;
        /// <summary>
        /// Equal to long.MaxValue. The constructor compares accountExpires with it, and the setter
        /// stores it for an empty value.
        /// </summary>
        private const long ACCOUNT_NEVER_EXPIRES = 9223372036854775807;

        /// <summary> Format date like: 12/24/2010 OR "" for never expire </summary>
        public string AccountExpiry
        {
            get
            {
                return _accountExpiry;
            }

            // A null or empty value becomes the never-expires number. A parseable date such as
            // 12/24/2010 becomes its file time, counted in 100-nanosecond ticks since 1601 UTC
            // from the local date. Anything else becomes an empty string, which Save skips. After
            // a set, the getter therefore returns a number string rather than a short date.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _accountExpiry = ACCOUNT_NEVER_EXPIRES.ToString();
                }
                else
                {
                    DateTime convertedDate;
                    if (DateTime.TryParse(value, out convertedDate))
                    {
                        _accountExpiry = convertedDate.ToFileTime().ToString();
                    }
                    else
                    {
                        _accountExpiry = "";
                    }
                }
            }
        }
        public bool AllowLogon { get; set; }

        public bool BrokenConnectionAction { get; set; }

        public string City { get; set; }

        public string CommonName { get; set; }

        public string Company { get; set; }

        public bool ConnectClientDrivesAtLogon { get; set; }

        public bool ConnectClientPrintersAtLogon { get; set; }

        public string Container { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string CountryNotation { get; set; }

        public bool DefaultToMainPrinter { get; set; }

        public string Department { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Only the private constructor sets this. Objects made with the public constructor keep
        /// null here.
        /// </summary>
        public string DistinguishedName { get; }

        public string EmailAddress { get; set; }

        public string EmployeeID { get; set; }

        public string EmployeeNumber { get; set; }

        public bool Enabled { get; set; }

        public bool EnableRemoteControl { get; set; }

        public string Extension { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public string HomeDirectory { get; set; }

        public string HomeDrive { get; set; }

        public string HomePhone { get; set; }

        public string LastName { get; set; }

        public string LoginName { get; set; }

        /// <summary>
        /// Set in the constructor from the first label of the principal name's domain, a backslash
        /// and the login name.
        /// </summary>
        public string LoginNameWithDomain { get; }

        public string ManagerName { get; set; }

        public int MaxConnectionTime { get; set; }

        public int MaxDisconnectionTime { get; set; }

        public int MaxIdleTime { get; set; }

        public string MiddleName { get; set; }

        public string Mobile { get; set; }

        public string Notes { get; set; }

        public byte[] ObjectSid { get; set; }

        public string Organization { get; set; }

        public string OrganizationalUnit { get; set; }

        public string PasswordExpirationDate { get; set; }

        public string PhysicalDeliveryOfficeName { get; set; }

        public string PostalCode { get; set; }

        public string ProfilePath { get; set; }

        public bool ReconnectionAction { get; set; }

        public string ScriptPath { get; set; }

        public string State { get; set; }

        public string StreetAddress { get; set; }

        public string TelephoneNumber { get; set; }

        public string TerminalServicesHomeDirectory { get; set; }

        public string TerminalServicesHomeDrive { get; set; }

        public string TerminalServicesInitialProgram { get; set; }

        public string TerminalServicesProfilePath { get; set; }

        public string TerminalServicesWorkDirectory { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Read as the raw number string. Save does not write it back and recomputes the disabled
        /// flag from Enabled instead.
        /// </summary>
        public string UserAccountControl { get; set; }

        public string UserPrincipalName { get; set; }

        /// <summary>
        /// Gives a blank object for filling in before Save. The get-only fields stay null.
        /// </summary>
        public ADUserDetail()
        {
        }

        internal static ADUserDetail Get(DirectoryEntry directoryUser)
        {
            return new ADUserDetail(directoryUser);
        }

        /// <summary>
        /// Writes each field to its attribute in the order shown and does nothing for a null entry.
        /// The entry's userAccountControl must read as a number; otherwise int.Parse throws out of
        /// Save after the earlier writes.
        /// </summary>
        internal static void Save(DirectoryEntry directoryUser, ADUserDetail details, ActiveDirectoryMethods.ActiveDirectoryCredentials credentials)
        {
            int currentControl;
            if (directoryUser != null)
            {
                ADProperties.SetProperty(directoryUser, "title", details.Title);
                ADProperties.SetProperty(directoryUser, "givenName", details.FirstName);
                ADProperties.SetProperty(directoryUser, "initials", details.MiddleName);
                ADProperties.SetProperty(directoryUser, "sn", details.LastName);
                ADProperties.SetProperty(directoryUser, "streetAddress", details.StreetAddress);
                ADProperties.SetProperty(directoryUser, "l", details.City);
                ADProperties.SetProperty(directoryUser, "st", details.State);
                ADProperties.SetProperty(directoryUser, "postalCode", details.PostalCode);
                ADProperties.SetProperty(directoryUser, "co", details.Country);
                ADProperties.SetProperty(directoryUser, "countryCode", details.CountryCode);
                ADProperties.SetProperty(directoryUser, "c", details.CountryNotation);
                ADProperties.SetProperty(directoryUser, "telephoneNumber", details.TelephoneNumber);
                ADProperties.SetProperty(directoryUser, "homePhone", details.HomePhone);
                ADProperties.SetProperty(directoryUser, "ipPhone", details.Extension);
                ADProperties.SetProperty(directoryUser, "mobile", details.Mobile);
                ADProperties.SetProperty(directoryUser, "facsimileTelephoneNumber", details.Fax);
                ADProperties.SetProperty(directoryUser, "mail", details.EmailAddress);
                ADProperties.SetProperty(directoryUser, "company", details.Company);
                // A null or empty expiry leaves accountExpires untouched. This covers a user read
                // as never expiring, whose field stays null, and an unparseable value passed to
                // the setter, which stores an empty string.
                if (!string.IsNullOrEmpty(details.AccountExpiry))
                {
                    // An object read from the directory holds a short date; write its file time.
                    string expiry = details.AccountExpiry;
                    DateTime expiryDate;
                    if (DateTime.TryParse(expiry, out expiryDate))
                    {
                        expiry = expiryDate.ToFileTime().ToString();
                    }
                    // A value that does not parse as a date is written unchanged.
                    ADProperties.SetProperty(directoryUser, "accountExpires", expiry);
                }
                // A null or empty name clears the manager. Otherwise the name is looked up as a
                // user and that user's distinguished name is written; a null lookup result leaves
                // manager as it was.
                if (string.IsNullOrEmpty(details.ManagerName))
                {
                    ADProperties.SetProperty(directoryUser, "manager", "");
                }
                else
                {
                    ADUserDetail managerDetail = (new ActiveDirectoryMethods.Users(credentials)).GetUserProperties(details.ManagerName, new bool?(true));
                    if (managerDetail != null)
                    {
                        ADProperties.SetProperty(directoryUser, "manager", managerDetail.DistinguishedName);
                    }
                }
                ADProperties.SetProperty(directoryUser, "physicalDeliveryOfficeName", details.PhysicalDeliveryOfficeName);
                ADProperties.SetProperty(directoryUser, "department", details.Department);
                ADProperties.SetProperty(directoryUser, "description", details.Description);
                ADProperties.SetProperty(directoryUser, "info", details.Notes);
                ADProperties.SetProperty(directoryUser, "displayName", details.DisplayName);
                ADProperties.SetProperty(directoryUser, "employeeID", details.EmployeeID);
                ADProperties.SetProperty(directoryUser, "employeeNumber", details.EmployeeNumber);
                ADProperties.SetProperty(directoryUser, "o", details.Organization);
                ADProperties.SetProperty(directoryUser, "profilePath", details.ProfilePath);
                ADProperties.SetProperty(directoryUser, "scriptPath", details.ScriptPath);
                ADProperties.SetProperty(directoryUser, "userPrincipalName", details.UserPrincipalName);
                ADProperties.SetProperty(directoryUser, "HomeDrive", details.HomeDrive);
                // Folder work runs only when a home directory is given. The colon becomes a dollar
                // sign, so \\srv\D:\home becomes \\srv\D$\home. The folder is then created if
                // missing and given an ACL for the entry's objectSid. Any failure here, including
                // a missing objectSid, is swallowed.
                if (!string.IsNullOrEmpty(details.HomeDirectory))
                {
                    string homePath = details.HomeDirectory.Replace(':', '$');
                    homePath = ADUserDetail.RemoveDoubleBackslashes(homePath);
                    try
                    {
                        if (!Directory.Exists(homePath))
                        {
                            Directory.CreateDirectory(homePath);
                        }
                        ActiveDirectoryMethods.SetFolderACL((byte[])directoryUser.Properties["objectSid"][0], homePath);
                    }
                    catch
                    {
                    }
                }
                // Written with the caller's original path, colon included, whether or not the
                // folder step succeeded.
                ADProperties.SetProperty(directoryUser, "HomeDirectory", details.HomeDirectory);
                // Only an exactly empty string skips a path, and booleans are stored as 1 or 0. A
                // failure, such as the cast not succeeding, silently stops the remaining
                // assignments and keeps those already made.
                try
                {
                    TSUSEREXLib.IADsTSUserEx nativeObject = (TSUSEREXLib.IADsTSUserEx)directoryUser.NativeObject;
                    if (details.TerminalServicesHomeDrive != "")
                    {
                        nativeObject.TerminalServicesHomeDrive = details.TerminalServicesHomeDrive;
                    }
                    if (details.TerminalServicesHomeDirectory != "")
                    {
                        nativeObject.TerminalServicesHomeDirectory = details.TerminalServicesHomeDirectory;
                    }
                    if (details.TerminalServicesProfilePath != "")
                    {
                        nativeObject.TerminalServicesProfilePath = details.TerminalServicesProfilePath;
                    }
                    if (details.TerminalServicesInitialProgram != "")
                    {
                        nativeObject.TerminalServicesInitialProgram = details.TerminalServicesInitialProgram;
                    }
                    if (details.TerminalServicesWorkDirectory != "")
                    {
                        nativeObject.TerminalServicesWorkDirectory = details.TerminalServicesWorkDirectory;
                    }
                    nativeObject.ReconnectionAction = (details.ReconnectionAction ? 1 : 0);
                    nativeObject.EnableRemoteControl = (details.EnableRemoteControl ? 1 : 0);
                    nativeObject.AllowLogon = (details.AllowLogon ? 1 : 0);
                    nativeObject.BrokenConnectionAction = (details.BrokenConnectionAction ? 1 : 0);
                    nativeObject.ConnectClientDrivesAtLogon = (details.ConnectClientDrivesAtLogon ? 1 : 0);
                    nativeObject.ConnectClientPrintersAtLogon = (details.ConnectClientPrintersAtLogon ? 1 : 0);
                    nativeObject.DefaultToMainPrinter = (details.DefaultToMainPrinter ? 1 : 0);
                    nativeObject.MaxConnectionTime = details.MaxConnectionTime;
                    nativeObject.MaxDisconnectionTime = details.MaxDisconnectionTime;
                    nativeObject.MaxIdleTime = details.MaxIdleTime;
                }
                catch
                {
                }
                // Only the flag with value 2 changes; all other bits are kept. Enabling 514 gives
                // 514 & ~2 = 512, and disabling 512 gives 512 | 2 = 514.
                object newControl = "";
                int disabledFlag = 2;
                currentControl = int.Parse(ADProperties.GetProperty(directoryUser, "userAccountControl"));
                if (details.Enabled)
                {
                    newControl = currentControl & ~disabledFlag;
                }
                else
                {
                    newControl = currentControl | disabledFlag;
                }
                ADProperties.SetProperty(directoryUser, "userAccountControl", newControl.ToString());
                // Runs after every attribute write. A null or empty CommonName keeps the current
                // relative name; otherwise it becomes cn= plus that name.
                if (!string.IsNullOrEmpty(details.CommonName))
                {
                    directoryUser.Rename("cn=" + details.CommonName);
                }
            }
        }

        /// <summary>
        /// Rebuilds the string from its backslash-separated parts, putting one backslash between
        /// consecutive parts and none after the last.
        /// </summary>
        private static string RemoveDoubleBackslashes(string input)
        {
            char[] separators = new char[] { '\\' };
            string result = "";
            string[] parts = input.Split(separators);
            for (int i = 0; i <= parts.Length - 1; i++)
            {
                result = (i >= parts.Length - 1 ? string.Concat(result, parts[i]) : string.Concat(result, parts[i], "\\"));
            }
            return result;
        }

        /// <summary>
        /// Most fields come through ADProperties.GetProperty. The expiry, objectSid, terminal
        /// services values and password expiry are read directly. All of these except objectSid are
        /// read inside try blocks that leave the field unset on failure.
        /// </summary>
        private ADUserDetail(DirectoryEntry directoryUser)
        {
            string domain = string.Empty;
            string[] domainParts;
            string domainPrefix;
            this.FirstName = ADProperties.GetProperty(directoryUser, "givenName");
            this.MiddleName = ADProperties.GetProperty(directoryUser, "initials");
            this.LastName = ADProperties.GetProperty(directoryUser, "sn");
            this.LoginName = ADProperties.GetProperty(directoryUser, "sAMAccountName");
            string property = ADProperties.GetProperty(directoryUser, "userPrincipalName");
            if (!string.IsNullOrEmpty(property))
            {
                string[] principalParts = property.Split(new char[] { '@' });
                if (principalParts.Length > 1)
                {
                    domain = principalParts[1];
                }
            }
            else
            {
                domain = string.Empty;
            }
            if (!string.IsNullOrEmpty(domain))
            {
                domainParts = domain.Split(new char[] { '.' });
                domainPrefix = domainParts.First<string>();
            }
            else
            {
                domainPrefix = string.Empty;
            }
            this.LoginNameWithDomain = string.Concat(domainPrefix, "\\", this.LoginName);
            this.StreetAddress = ADProperties.GetProperty(directoryUser, "streetAddress");
            this.City = ADProperties.GetProperty(directoryUser, "l");
            this.State = ADProperties.GetProperty(directoryUser, "st");
            this.PostalCode = ADProperties.GetProperty(directoryUser, "postalCode");
            this.Country = ADProperties.GetProperty(directoryUser, "co");
            this.CountryCode = ADProperties.GetProperty(directoryUser, "countryCode");
            this.CountryNotation = ADProperties.GetProperty(directoryUser, "c");
            this.Company = ADProperties.GetProperty(directoryUser, "company");
            this.Department = ADProperties.GetProperty(directoryUser, "department");
            this.HomePhone = ADProperties.GetProperty(directoryUser, "homePhone");
            this.Extension = ADProperties.GetProperty(directoryUser, "ipPhone");
            this.Mobile = ADProperties.GetProperty(directoryUser, "mobile");
            this.Fax = ADProperties.GetProperty(directoryUser, "facsimileTelephoneNumber");
            this.EmailAddress = ADProperties.GetProperty(directoryUser, "mail");
            this.Title = ADProperties.GetProperty(directoryUser, "title");
            // Cut at the first comma with CN= removed, so CN=Team Lead,OU=Staff,DC=corp gives Team
            // Lead. Save looks this name up again to rebuild the distinguished name.
            string managerDn = ADProperties.GetProperty(directoryUser, "manager");
            if (!string.IsNullOrEmpty(managerDn))
            {
                string[] managerParts = managerDn.Split(new char[] { ',' });
                this.ManagerName = managerParts[0].Replace("CN=", "");
            }
            this.PhysicalDeliveryOfficeName = ADProperties.GetProperty(directoryUser, "physicalDeliveryOfficeName");
            this.TelephoneNumber = ADProperties.GetProperty(directoryUser, "telephoneNumber");
            this.Description = ADProperties.GetProperty(directoryUser, "description");
            this.Notes = ADProperties.GetProperty(directoryUser, "info");
            this.DisplayName = ADProperties.GetProperty(directoryUser, "displayName");
            this.DistinguishedName = ADProperties.GetProperty(directoryUser, "distinguishedName");
            this.EmployeeID = ADProperties.GetProperty(directoryUser, "employeeID");
            this.EmployeeNumber = ADProperties.GetProperty(directoryUser, "employeeNumber");
            this.Enabled = this.GetEnabledStatus(directoryUser);
            this.Organization = ADProperties.GetProperty(directoryUser, "o");
            this.CommonName = ADProperties.GetProperty(directoryUser, "cn");
            this.Container = this.GetContainer(directoryUser);
            // accountExpires arrives as a COM large integer. Any value other than the
            // never-expires one is stored as a local short date straight into the field, bypassing
            // the setter's file-time conversion. A missing attribute or failed conversion leaves
            // the field null.
            try
            {
                long expires = ADUserDetail.LongFromLargeInteger(directoryUser.Properties["accountExpires"][0]);
                if (!expires.Equals(ACCOUNT_NEVER_EXPIRES))
                {
                    this._accountExpiry = DateTime.FromFileTime(expires).ToShortDateString();
                }
            }
            catch
            {
            }
            this.ProfilePath = ADProperties.GetProperty(directoryUser, "profilePath");
            this.ScriptPath = ADProperties.GetProperty(directoryUser, "scriptPath");
            this.UserPrincipalName = ADProperties.GetProperty(directoryUser, "userPrincipalName");
            this.HomeDrive = ADProperties.GetProperty(directoryUser, "HomeDrive");
            this.HomeDirectory = ADProperties.GetProperty(directoryUser, "HomeDirectory");
            // Copied only when present, so the field stays null otherwise. Save reads the SID from
            // the entry, not from this field.
            if (directoryUser.Properties.Contains("objectSid"))
            {
                this.ObjectSid = (byte[])directoryUser.Properties["objectSid"][0];
            }
            // If reading the native object fails, fields not yet read stay at their defaults: null
            // strings, false and 0.
            try
            {
                TSUSEREXLib.IADsTSUserEx nativeObject = (TSUSEREXLib.IADsTSUserEx)directoryUser.NativeObject;
                if (nativeObject != null)
                {
                    this.TerminalServicesHomeDrive = nativeObject.TerminalServicesHomeDrive;
                    this.TerminalServicesHomeDirectory = nativeObject.TerminalServicesHomeDirectory;
                    this.TerminalServicesProfilePath = nativeObject.TerminalServicesProfilePath;
                    this.TerminalServicesInitialProgram = nativeObject.TerminalServicesInitialProgram;
                    this.TerminalServicesWorkDirectory = nativeObject.TerminalServicesWorkDirectory;
                    this.ReconnectionAction = nativeObject.ReconnectionAction != 0;
                    this.DefaultToMainPrinter = nativeObject.DefaultToMainPrinter != 0;
                    this.EnableRemoteControl = nativeObject.EnableRemoteControl != 0;
                    this.AllowLogon = nativeObject.AllowLogon != 0;
                    this.BrokenConnectionAction = nativeObject.BrokenConnectionAction != 0;
                    this.ConnectClientDrivesAtLogon = nativeObject.ConnectClientDrivesAtLogon != 0;
                    this.ConnectClientPrintersAtLogon = nativeObject.ConnectClientPrintersAtLogon != 0;
                    this.MaxConnectionTime = nativeObject.MaxConnectionTime;
                    this.MaxDisconnectionTime = nativeObject.MaxDisconnectionTime;
                    this.MaxIdleTime = nativeObject.MaxIdleTime;
                }
            }
            catch
            {
            }
            this.UserAccountControl = ADProperties.GetProperty(directoryUser, "userAccountControl");
            // Read as an ADSI property through InvokeGet and stored in string form. Any failure,
            // including a null result, leaves the field null.
            try
            {
                this.PasswordExpirationDate = directoryUser.InvokeGet("PasswordExpirationDate").ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads HighPart and LowPart from the COM large integer by late-bound reflection and joins
        /// them into one 64-bit value. The low part is cast to uint so its sign does not spread
        /// into the high word: high 1 and low -1 give (1 &lt;&lt; 32) | 4294967295 = 8589934591.
        /// </summary>
        private static long LongFromLargeInteger(object largeInteger)
        {
            Type type = largeInteger.GetType();
            int highPart = (int)type.InvokeMember("HighPart", BindingFlags.GetProperty, null, largeInteger, null);
            int lowPart = (int)type.InvokeMember("LowPart", BindingFlags.GetProperty, null, largeInteger, null);
            return (long)highPart << 32 | (uint)lowPart;
        }

        /// <summary>
        /// Returns the text after the first equals sign of the parent's relative name, so a parent
        /// named OU=Sales gives Sales. An empty parent name gives an empty string.
        /// </summary>
        private string GetContainer(DirectoryEntry de)
        {
            string name = de.Parent.Name;
            if (name != "")
            {
                name = name.Split(new char[] { '=' })[1].ToString();
            }
            return name;
        }

        /// <summary>
        /// RefreshCache reloads userAccountControl from the directory first, so the result follows
        /// the stored value. Bit 2 set means not enabled: 514 gives false and 512 gives true. An
        /// empty value also gives false.
        /// </summary>
        private bool GetEnabledStatus(DirectoryEntry directoryUser)
        {
            bool isEnabled = false;
            directoryUser.RefreshCache(new string[] { "userAccountControl" });
            string property = ADProperties.GetProperty(directoryUser, "userAccountControl");
            if (property != "")
            {
                if ((int.Parse(property) & 2) == 2)
                {
                    isEnabled = false;
                }
                else
                {
                    isEnabled = true;
                }
            }
            return isEnabled;
        }
    }
}
