/*
 * Holds the state and helpers that the API methods build on: the stored credentials, a lazily
 * created root DirectoryEntry that every DirectorySearcher starts from, and the escaping applied
 * whenever a caller's string goes into an LDAP filter. Public methods check the credentials, list
 * organizational units and containers, and strip invalid path characters. Internal and private
 * helpers look entries up by distinguished name, by CN or OU, or by full name, test group
 * membership through memberOf, and count group members through AccountManagement. They also create
 * or update groups and users before handing them to ADGroupDetail.Save or ADUserDetail.Save.
 * Domain lookups that throw are retried with ".local" removed from the domain name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security;
using System.Security.Permissions;
using System.IO;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
	public partial class ActiveDirectoryMethods
	{
		/// <summary>
		/// Container for AD credential props
		/// </summary>        
		public class ActiveDirectoryCredentials
		{
			/// <summary>
			/// Returns the domain name
			/// </summary>
			public string DomainName { get; set; }

			/// <summary>
			/// The user name used to login to AD
			/// </summary>
			[ApiUsername()]
			public string LDAPUser { get; set; }

			/// <summary>
			/// Password to use for login
			/// </summary>
			[ApiPassword()]
			public string LDAPPassword { get; set; }

			/// <summary>
			/// Gets or sets the LDAP path ("Computer Managemenet" > "Active Directory Users and Computers" > Right-click domain > Properties > "LDAP Path")
			/// </summary>
			public string LDAPPath { get; set; }
		}

		/// <summary>
		/// These are bit flags of the groupType attribute and combine a scope with SecurityGroup,
		/// e.g. a global security group is 2 | 2147483648 = 2147483650; the base type is uint
		/// because that high bit is beyond int's range.
		/// </summary>
		public enum GroupType : uint
		{
			UniversalGroup = 8,
			DomainLocalGroup = 4,
			GlobalGroup = 2,
			SecurityGroup = 2147483648,
		}

		/// <summary>
		/// Set once by the constructor; every bind and search uses its LDAPUser and LDAPPassword.
		/// </summary>
		protected readonly ActiveDirectoryCredentials Credentials;

		/// <summary>
		/// Validates against DomainName first; if that throws, it retries with ".local" removed,
		/// e.g. "corp.local" becomes "corp". It returns false when validation rejects the
		/// credentials or when the retry also throws.
		/// </summary>
		public bool TestCredentials()
		{
			try
			{
				try
				{
					using (var pc = new PrincipalContext(ContextType.Domain, Credentials.DomainName))
						return pc.ValidateCredentials(Credentials.LDAPUser, Credentials.LDAPPassword);
				}
				catch
				{
					var dn = Credentials.DomainName.Replace(".local", "");

					using (var pc = new PrincipalContext(ContextType.Domain, dn))
						return pc.ValidateCredentials(Credentials.LDAPUser, Credentials.LDAPPassword);
				}
			}
			catch { return false; }
		}


		public ActiveDirectoryMethods(ActiveDirectoryCredentials activeDirectoryCredentials)
		{
			this.Credentials = activeDirectoryCredentials;
		}

		/// <summary>
		/// Cache shared by SearchRoot and SearchRootSSL, created on the first read of either and
		/// reused for the life of the instance.
		/// </summary>
		private DirectoryEntry directoryEntry;
		private DirectoryEntry SearchRoot
		{
			get
			{
				if (directoryEntry == null)
				{
					directoryEntry = new DirectoryEntry(Credentials.LDAPPath, Credentials.LDAPUser, Credentials.LDAPPassword);
					directoryEntry.AuthenticationType = AuthenticationTypes.Secure;
				}
				return directoryEntry;
			}

		}

		/// <summary>
		/// Because it shares the cache with SearchRoot, whichever property is read first sets the
		/// AuthenticationType that both return; read after SearchRoot, it gives the Secure entry.
		/// </summary>
		private DirectoryEntry SearchRootSSL
		{
			get
			{
				if (directoryEntry == null)
				{
					directoryEntry = new DirectoryEntry(Credentials.LDAPPath, Credentials.LDAPUser, Credentials.LDAPPassword);
					directoryEntry.AuthenticationType = AuthenticationTypes.Encryption;
				}
				return directoryEntry;
			}

		}

		[ApiMethod()]
		[Description("Returns all AD Organizational Units")]
		[DisplayName("Get organizational units")]
		[HasSideEffects(false)]
		public List<BasicListItem> GetOrganizationalUnits()
		{
			List<BasicListItem> retVal = new List<BasicListItem>();

			DirectorySearcher searcher = new DirectorySearcher(SearchRoot);
			searcher.Filter = "(&(objectClass=organizationalUnit))";

			using (SearchResultCollection results = searcher.FindAll())
			if (results != null)
			{
				foreach (SearchResult tmp in results)
				{
					// Both value and text of the item are the OU name; a result without a name
					// value makes the index throw.
					string userName = tmp.Properties["name"][0].ToString();

					BasicListItem item = new BasicListItem(userName, userName);
					if (!retVal.Contains(item)) retVal.Add(item);
				}
			}
			return retVal;
		}

		/// <summary>
		/// A null or empty name gives the root entry at LDAPPath. Otherwise it gives the first
		/// entry whose distinguishedName matches exactly, or null if none matches.
		/// </summary>
		internal DirectoryEntry GetDirectoryEntryByDistinguishedName(string name)
		{
			DirectoryEntry retVal = null;
			if (string.IsNullOrEmpty(name))
			{
				retVal = new DirectoryEntry(Credentials.LDAPPath, Credentials.LDAPUser, Credentials.LDAPPassword);
			}
			else
			{
				using (DirectorySearcher userSearcher = new DirectorySearcher(SearchRoot))
				{
					if (!string.IsNullOrEmpty(name)) userSearcher.Filter = "(&(distinguishedName=" + EscapeLdapFilterValue(name) + "))";

					SearchResult result = userSearcher.FindOne();
					if (result != null)
					{
						retVal = result.GetDirectoryEntry();
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Matches an entry whose CN or OU equals the name, so a user and an OU sharing a name
		/// compete and the first hit wins; null if none.
		/// </summary>
		internal DirectoryEntry GetDirectoryEntryByName(string name)
		{
			DirectoryEntry retVal = null;
			if (string.IsNullOrEmpty(name))
			{
				retVal = new DirectoryEntry(Credentials.LDAPPath, Credentials.LDAPUser, Credentials.LDAPPassword);
			}
			else
			{

				using (DirectorySearcher userSearcher = new DirectorySearcher(SearchRoot))
				{
					if (!string.IsNullOrEmpty(name)) userSearcher.Filter = "(|(CN=" + EscapeLdapFilterValue(name) + ")(OU=" + EscapeLdapFilterValue(name) + "))";

					SearchResult result = userSearcher.FindOne();
					if (result != null)
					{
						retVal = result.GetDirectoryEntry();
					}
				}
			}
			return retVal;
		}

		internal DirectoryEntry GetDistinguishedNameOfOrganizationalUnit(string ouName)
		{
			DirectoryEntry retVal = null;

			// No filter is set, so the searcher's default matches every object under the root. The
			// entry of the first one whose name equals ouName exactly is returned, or null.
			DirectorySearcher searcher = new DirectorySearcher(SearchRoot);

			using (SearchResultCollection results = searcher.FindAll())
			if (results != null)
			{
				foreach (SearchResult tmp in results)
				{
					if (tmp.Properties["name"][0].ToString() == ouName)
					{
						retVal = tmp.GetDirectoryEntry();
						break;
					}
				}
			}
			return retVal;
		}

		[ApiMethod()]
		[Description("Returns all AD Containers.")]
		[DisplayName("Get containers")]
		[HasSideEffects(false)]
		public List<BasicListItem> GetContainers()
		{
			List<BasicListItem> retVal = new List<BasicListItem>();

			DirectorySearcher searcher = new DirectorySearcher(SearchRoot);
			searcher.Filter = "(&(|(objectClass=organizationalUnit)(objectClass=container)))";

			using (SearchResultCollection results = searcher.FindAll())
			if (results != null)
			{
				foreach (SearchResult tmp in results)
				{

					var userName = tmp.Properties["name"][0].ToString();

					// Unlike GetOrganizationalUnits, the item's value here is the distinguished
					// name and its text the plain name.
					var item = new BasicListItem(userName, tmp.Properties["distinguishedname"][0].ToString());
					if (!retVal.Contains(item)) retVal.Add(item);
				}
			}
			return retVal;
		}

		[ApiMethod()]
		[Description("Returns path without any invalid path characters")]
		[DisplayName("Clean path")]
		[HasSideEffects(false)]
		public string CleanPath([ParameterDisplayName("Path")] string path)
		{
			// The character class is the platform's invalid path characters plus '*' and '?', each
			// regex-escaped, so "a*b?c" becomes "abc".
			string regex = @"[" + string.Join("", Array.ConvertAll(Path.GetInvalidPathChars().Union(new char[] { '*', '?' }).ToArray(), x => Regex.Escape(x.ToString()))) + "]";
			Regex removeInvalidChars = new Regex(regex, RegexOptions.Compiled);
			return removeInvalidChars.Replace(path, "");
		}

		/// <summary>
		/// Matches the user by cn, that is by full name, and reads its details through
		/// ADUserDetail.Get before the bound entry is disposed. It returns null when no user is
		/// found or anything throws.
		/// </summary>
		internal ADUserDetail GetUserByFullName(string userName)
		{
			try
			{
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					searcher.Filter = string.Format("(&(objectClass=user)(cn={0}))", EscapeLdapFilterValue(userName));

					SearchResult result = searcher.FindOne();
					if (result != null)
					{
						using (DirectoryEntry user = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
						{
							return ADUserDetail.Get(user);
						}
					}
					return null;
				}
			}
			catch { return null; }
		}

		internal static void SetFolderACL(byte[] userObjectSid, string folderPath)
		{
			try
			{
				// Builds the SID from the binary objectSid, starting at offset 0.
				SecurityIdentifier userSecurityIdentifier = new SecurityIdentifier(userObjectSid, 0);

				FileSystemRights rights = FileSystemRights.FullControl;
				bool accessAdded;

				InheritanceFlags iFlags = new InheritanceFlags();

				//for folder only:
				iFlags = InheritanceFlags.None;

				DirectoryInfo dInfo = new DirectoryInfo(folderPath);
				DirectorySecurity dSecurity = dInfo.GetAccessControl();

				// The first rule gives full control on the folder itself only, replacing any
				// existing rule for that SID.
				FileSystemAccessRule accessrule = new FileSystemAccessRule(userSecurityIdentifier, rights, iFlags, PropagationFlags.NoPropagateInherit, AccessControlType.Allow);
				dSecurity.ModifyAccessRule(AccessControlModification.Set, accessrule, out accessAdded);

				//for sub folders:
				InheritanceFlags iFlagsSub = new InheritanceFlags();
				iFlagsSub = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
				// The second rule is inherit-only, so it reaches subfolders and files but not the
				// folder itself; it is added beside the first.
				FileSystemAccessRule accessrule2 = new FileSystemAccessRule(userSecurityIdentifier, rights, iFlagsSub, PropagationFlags.InheritOnly, AccessControlType.Allow);
				dSecurity.ModifyAccessRule(AccessControlModification.Add, accessrule2, out accessAdded);

				// This call writes the ACL to disk, so both rules must be built before it.
				dInfo.SetAccessControl(dSecurity);

				//Change Ownership
				dSecurity.SetOwner(userSecurityIdentifier);
				// The owner is written in a second SetAccessControl, after the rules. Any
				// exception in the method is swallowed, so the caller gets no sign of failure.
				dInfo.SetAccessControl(dSecurity);
			}
			catch
			{
			}
		}

		private static string GetExceptionMessage(Exception ex)
		{
			// An inner exception is given in full through ToString, stack trace included, while an
			// outer one gives only its Message.
			return ex.InnerException != null ? ex.InnerException.ToString() : ex.Message;
		}

		private static string EscapeLdapFilterValue(string value)
		{
			// Null or empty input is returned unchanged. Otherwise each special character is
			// replaced by its hex escape, e.g. "a*(b)" becomes "a\2a\28b\29".
			if (string.IsNullOrEmpty(value)) return value;

			var sb = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': sb.Append(@"\5c"); break;
					case '*': sb.Append(@"\2a"); break;
					case '(': sb.Append(@"\28"); break;
					case ')': sb.Append(@"\29"); break;
					case '\0': sb.Append(@"\00"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Uses the same ".local" retry as TestCredentials, but binds with the stored credentials,
		/// and an exception thrown in the retry reaches the caller.
		/// </summary>
		private int GroupMembersCount(string groupName)
		{
			try
			{
				using (var context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					return PrincipalGroup(context, groupName);
			}
			catch
			{
				var dn = Credentials.DomainName.Replace(".local", "");

				using (var context = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
					return PrincipalGroup(context, groupName);
			}
		}

		private int PrincipalGroup(PrincipalContext context, string groupName)
		{
			// Members counts the group's direct members.
			using (var group = GroupPrincipal.FindByIdentity(context, groupName))
				return group.Members.Count;
		}

		private bool IsUserGroupMember(string userName, string groupName)
		{
			bool retVal = false;
			try
			{
				using (DirectorySearcher userSearcher = new DirectorySearcher(SearchRoot))
				{
					// The user is matched by cn or sAMAccountName, and the first hit is used.
					userSearcher.Filter = "(&(objectClass=user)(|(cn=" + EscapeLdapFilterValue(userName) + ")(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")))";
					// Named, as an LDAP server that keeps memberOf operational returns it only on request.
					userSearcher.PropertiesToLoad.Add("memberOf");

					var user = userSearcher.FindOne();
					if (user != null)
					{
						// Mono gives null, not an empty collection, for a user in no group.
						foreach (object groupObject in (System.Collections.IEnumerable)user.Properties["memberOf"] ?? new object[0])
						{
							string group = ((string)groupObject);
							// Membership is a substring test on each memberOf DN, e.g. "Sales"
							// matches "CN=Sales,OU=Groups,DC=corp,DC=local".
							if (group.Contains(groupName))
							{
								retVal = true;
								break;
							}
						}
					}
				}
			}
			catch (DirectoryServicesCOMException)
			{
				// Only directory COM errors become false; other exceptions propagate to the
				// caller.
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Returns an empty string on success or the exception text on failure. An existing group
		/// found by sAMAccountName is updated; otherwise the group is created directly under the
		/// LDAPPath root with CN equal to groupName.
		/// </summary>
		private string SetPropertiesForGroup(string groupName, ADGroupDetail props)
		{
			string retVal = "";
			try
			{
				DirectorySearcher searcher = new DirectorySearcher(SearchRoot, "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(groupName) + "))");

				SearchResult result = searcher.FindOne();
				if (result != null)
				{
					ADGroupDetail.Save(new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword), props, Credentials);
				}
				else
				{
					using (DirectoryEntry root = new DirectoryEntry(Credentials.LDAPPath, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						var newGroup = root.Children.Add("CN=" + groupName, "group");
						// Mono's Children.Add does not fill objectClass in; ADSI does.
						if (!newGroup.Properties.Contains("objectClass")) newGroup.Properties["objectClass"].Add("group");
						newGroup.Properties["sAMAccountName"].Add(groupName);
						// The new group is committed with only its class and sAMAccountName before
						// ADGroupDetail.Save receives it.
						newGroup.CommitChanges();
						ADGroupDetail.Save(newGroup, props, Credentials);
					}
				}
			}
			catch (Exception ex)
			{
				retVal = GetExceptionMessage(ex);
			}
			return retVal;
		}

		/// <summary>
		/// Returns an empty string on success or the exception text on failure. An existing user is
		/// saved and then moved if Container is given; a new user is created inside Container. If
		/// no container entry is found, no user is created and the result is still an empty string.
		/// </summary>
		internal string SetPropertiesForUserAccount(string userName, ADUserDetail props)
		{
			string retVal = "";
			try
			{
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));

					SearchResult result = searcher.FindOne();
					if (result != null)
					{
						using (DirectoryEntry entryToUpdate = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
						{
							ADUserDetail.Save(entryToUpdate, props, Credentials);

							if (!string.IsNullOrEmpty(props.Container))
							{
								// The exact distinguished name is tried first, then a CN or OU
								// equal to Container.
								DirectoryEntry de = GetDirectoryEntryByDistinguishedName(props.Container) ?? GetDirectoryEntryByName(props.Container);
								if (de != null)
								{
									entryToUpdate.MoveTo(de);
									de.Close();
								}
							}
							entryToUpdate.Close();
						}
					}
					else
					{
						// A null or empty Container yields the LDAPPath root, so the new user is
						// created there.
						using (DirectoryEntry de = GetDirectoryEntryByDistinguishedName(props.Container) ?? GetDirectoryEntryByName(props.Container))
						{
							if (de != null)
							{
								// The CN comes from DisplayName when it is set, otherwise from
								// userName; sAMAccountName is always userName.
								string user = string.IsNullOrEmpty(props.DisplayName) ? userName : props.DisplayName;
								var newUser = de.Children.Add("CN=" + user, "user");
								if (!newUser.Properties.Contains("objectClass")) newUser.Properties["objectClass"].Add("user");
								newUser.Properties["sAMAccountName"].Add(userName);
								newUser.CommitChanges();
								// Mono's DirectoryEntry does not read back the entry it created: the control flags the directory gave it are read here.
								if (Type.GetType("Mono.Runtime") != null) newUser.RefreshCache();
								ADUserDetail.Save(newUser, props, Credentials);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				retVal = GetExceptionMessage(ex);
			}
			return retVal;
		}
	}
}
