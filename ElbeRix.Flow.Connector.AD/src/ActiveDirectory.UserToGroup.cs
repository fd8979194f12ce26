/*
 * Adds a user account to a group or removes it, finding both by sAMAccountName under the shared
 * SearchRoot, with every name escaped by EscapeLdapFilterValue. Adding first asks
 * IsUserGroupMember and does nothing when the user already appears in memberOf. Otherwise it looks
 * up the group, then the user, calls ADSI Add with the user's ADsPath and commits, with a Mono
 * branch that writes the "member" attribute instead. Removing enumerates the user's groups through
 * ADSI Groups and calls Remove on each whose sAMAccountName equals the given name. Adding turns
 * every failure into false, while removing lets exceptions reach the caller.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Linq;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
	public partial class ActiveDirectoryMethods
	{
		#region User <-> Group

		/// <summary>
		/// Methods concerning adding/removing user account to/from groups
		/// </summary>
		[DisplayName("User → Group")]
		[Description("Methods concerning adding/removing user account to/from groups")]
		public class UserToGroup : ActiveDirectoryMethods
		{
			public UserToGroup(ActiveDirectoryCredentials activeDirectoryCredentials) : base(activeDirectoryCredentials) { }

			#region "Public methods"

			/// <summary>
			/// Returns true only after CommitChanges succeeds; false covers an existing membership,
			/// a group or user not found, and any exception, so the caller cannot tell these apart.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Add user account to group")]
			[Description("Adds User to AD Group")]
			[HasSideEffects(true)]
			public bool AddUserAccountToGroup([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Group name")] string groupName)
			{
				bool retVal = false;
				try
				{
					if (!IsUserGroupMember(userName, groupName))
					{
						using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(groupName) + ")"))
						{
							SearchResult result = searcher.FindOne();
							if (result != null)
							{
								// The group is bound again by its path with the stored
								// credentials, and that bound entry is the one that receives Add
								// and CommitChanges.
								DirectoryEntry directoryObject = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);

								using (DirectorySearcher userSearcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")"))
								{
									SearchResult userResult = userSearcher.FindOne();
									if (userResult != null)
									{
										// ADSI "Add" takes the member's ADsPath, so userResult.Path
										// is passed as it stands.
										try
										{
											directoryObject.Invoke("Add", new object[] { userResult.Path });
										}
										catch (System.NotImplementedException) when (System.Type.GetType("Mono.Runtime") != null)
										{
											// Mono's DirectoryEntry has no ADSI methods: the member's DN goes into
											// "member" directly, as IADsGroup.Add does.
											directoryObject.Properties["member"].Add(userResult.Path.Substring(userResult.Path.IndexOf('/', "LDAP://".Length) + 1));
										}
										directoryObject.CommitChanges();
										retVal = true;
									}
								}
							}
						}
					}
				}
				catch
				{
					retVal = false;
				}
				return retVal;
			}

			[ApiMethod()]
			[Description("Removes User from AD Group")]
			[DisplayName("Remove user account from group")]
			[HasSideEffects(true)]
			public bool RemoveUserAccountFromGroup([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Group name")] string groupName)
			{
				bool retVal = false;
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")"))
					{
						var result = searcher.FindOne();
						if (result != null)
						{
							var user = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
							// ADSI Groups yields each group of the user as a COM object, which is
							// wrapped in a DirectoryEntry to read its sAMAccountName.
							foreach (object group in (IEnumerable)user.Invoke("Groups"))
							{
								var de = new DirectoryEntry(group);
								// The comparison is exact and case-sensitive; every matching group
								// gets a Remove, and retVal becomes true once any does.
								if (groupName == ADProperties.GetProperty(de, "sAMAccountName"))
								{
									de.Invoke("Remove", new object[] { result.Path });
									retVal = true;
								}

							}
						}
					}
				}
				catch (DirectoryServicesCOMException)
				{
					// There is no other catch, so every exception reaches the caller.
					throw;
				}
				return retVal;
			}

			#endregion
		}
		#endregion
	}

}
