// Stand-in for System.DirectoryServices.AccountManagement (not in Mono; used by ElbeRix.Flow.Connector.AD and
// ElbeRix.Flow.Server.SharedServices): a context is an LDAP server (the name given, host or host:port) whose first
// naming context is searched; users and groups are the AD object classes "user" and "group" found by sAMAccountName (or
// userPrincipalName/cn); Enabled is bit 2 of userAccountControl.
using System.Linq;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    public class PrincipalContext : IDisposable
    {
        private readonly string userName;
        private readonly string password;

        public PrincipalContext(ContextType contextType, string name) : this(contextType, name, null, null)
        {
        }

        /// <summary>Binds at once and reads the server's naming context; an unreachable server or refused login throws.</summary>
        public PrincipalContext(ContextType contextType, string name, string userName, string password)
        {
            ContextType = contextType;
            ConnectedServer = name;
            this.userName = userName;
            this.password = password;
            // The context type is only stored. Every context binds over LDAP to the named server
            // and searches that server's first naming context, while in .NET a Machine context
            // uses the local computer's account store.
            using (var searcher = new DirectorySearcher(Entry(""), "(objectClass=*)", new[] { "namingContexts" }, SearchScope.Base))
            {
                var namingContexts = searcher.FindOne()?.Properties["namingContexts"];
                Container = namingContexts != null && namingContexts.Count > 0 ? namingContexts[0].ToString() : throw new PrincipalServerDownException("The server " + name + " names no directory.");
            }
        }

        public ContextType ContextType { get; }

        public string ConnectedServer { get; }

        public string Container { get; }

        /// <summary>True when the account (a DN, or a sAMAccountName/userPrincipalName found with the context's login) binds with the password.</summary>
        public bool ValidateCredentials(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            var dn = userName.Contains("=") ? userName : Principal.DistinguishedNameOf(Find("(|(sAMAccountName=" + Escape(userName) + ")(userPrincipalName=" + Escape(userName) + "))"));
            if (dn == null)
            {
                return false;
            }
            try
            {
                using (var entry = new DirectoryEntry("LDAP://" + ConnectedServer + "/" + dn, dn, password))
                {
                    entry.RefreshCache();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal DirectoryEntry Entry(string dn) => new DirectoryEntry("LDAP://" + ConnectedServer + (string.IsNullOrEmpty(dn) ? "" : "/" + dn), userName, password);

        internal SearchResult Find(string filter)
        {
            using (var searcher = new DirectorySearcher(Entry(Container), filter))
            {
                return searcher.FindOne();
            }
        }

        internal static string Escape(string value) =>
            string.Concat((value ?? string.Empty).Select(c => c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0' ? "\\" + ((int)c).ToString("x2") : c.ToString()));

        /// <summary>
        /// Nothing is released here, while the .NET class frees the directory connections it holds
        /// when disposed; each Principal still disposes its own entry.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PrincipalServerDownException : Exception
    {
        public PrincipalServerDownException(string message) : base(message)
        {
        }
    }

    public abstract class Principal : IDisposable
    {
        protected Principal(PrincipalContext context, SearchResult result)
        {
            Context = context;
            DistinguishedName = DistinguishedNameOf(result);
            Entry = context.Entry(DistinguishedName);
            SamAccountName = Value("sAMAccountName");
            Name = Value("cn");
            Description = Value("description");
        }

        public PrincipalContext Context { get; }

        public string DistinguishedName { get; }

        public string SamAccountName { get; }

        public string Name { get; }

        public string Description { get; }

        protected DirectoryEntry Entry { get; }

        protected string Value(string property) =>
            Entry.Properties.Contains(property) && Entry.Properties[property].Count > 0 ? Entry.Properties[property][0]?.ToString() : null;

        internal static string DistinguishedNameOf(SearchResult result) =>
            result == null ? null : result.Path.Substring(result.Path.IndexOf('/', "LDAP://".Length) + 1);

        protected static SearchResult Find(PrincipalContext context, string objectClass, IdentityType? identityType, string identityValue)
        {
            var value = PrincipalContext.Escape(identityValue);
            string match;
            switch (identityType)
            {
                case IdentityType.SamAccountName: match = "(sAMAccountName=" + value + ")"; break;
                case IdentityType.UserPrincipalName: match = "(userPrincipalName=" + value + ")"; break;
                case IdentityType.Name: match = "(cn=" + value + ")"; break;
                // Without a type, and also for the DistinguishedName, Sid and Guid types, only
                // sAMAccountName, userPrincipalName and cn are matched, whereas .NET also resolves
                // a DN, SID or GUID in this lookup.
                default: match = "(|(sAMAccountName=" + value + ")(userPrincipalName=" + value + ")(cn=" + value + "))"; break;
            }
            return context.Find("(&(objectClass=" + objectClass + ")" + match + ")");
        }

        /// <summary>The object's directory entry.</summary>
        public object GetUnderlyingObject()
        {
            return Entry;
        }

        /// <summary>Removes the object from the directory.</summary>
        public void Delete()
        {
            Entry.DeleteTree();
        }

        public void Dispose()
        {
            Entry.Dispose();
        }
    }

    public class UserPrincipal : Principal
    {
        private bool? enabled;

        private UserPrincipal(PrincipalContext context, SearchResult result) : base(context, result)
        {
            enabled = int.TryParse(Value("userAccountControl"), out var control) ? (control & 2) == 0 : null;
            GivenName = Value("givenName");
            Surname = Value("sn");
            EmailAddress = Value("mail");
        }

        public string GivenName { get; }

        public string Surname { get; }

        public string EmailAddress { get; }

        /// <summary>Null when the account has no userAccountControl.</summary>
        public bool? Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue) => Create(context, Find(context, "user", null, identityValue));

        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue) => Create(context, Find(context, "user", identityType, identityValue));

        private static UserPrincipal Create(PrincipalContext context, SearchResult result) => result == null ? null : new UserPrincipal(context, result);

        /// <summary>Writes Enabled into bit 2 (ACCOUNTDISABLE) of userAccountControl, keeping the other bits.</summary>
        public void Save()
        {
            // Only Enabled is written back here; in .NET, Save commits every changed property and
            // can also insert a new principal.
            if (enabled == null)
            {
                return;
            }
            var control = int.TryParse(Value("userAccountControl"), out var current) ? current : 512;
            Entry.Properties["userAccountControl"].Value = (enabled.Value ? control & ~2 : control | 2).ToString();
            Entry.CommitChanges();
        }
    }

    public class GroupPrincipal : Principal
    {
        private GroupPrincipal(PrincipalContext context, SearchResult result) : base(context, result)
        {
            // Members holds the members' DN strings as a read-only list, while in .NET it is a
            // changeable collection of Principal objects.
            Members = new PrincipalCollection(Entry.Properties.Contains("member") ? Entry.Properties["member"].Cast<object>().Select(m => m.ToString()).ToList() : new Collections.Generic.List<string>());
        }

        /// <summary>The distinguished names of the direct members.</summary>
        public PrincipalCollection Members { get; }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            var result = Find(context, "group", null, identityValue);
            return result == null ? null : new GroupPrincipal(context, result);
        }
    }

    public class PrincipalCollection : Collections.ObjectModel.ReadOnlyCollection<string>
    {
        public PrincipalCollection(Collections.Generic.IList<string> members) : base(members)
        {
        }
    }
}
