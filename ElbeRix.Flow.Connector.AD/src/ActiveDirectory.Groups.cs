/*
 * Exposes group operations for the workflow API, all built on the credentials held by the shared
 * base class. Reads use one of two paths. One is a DirectorySearcher on SearchRoot, whose hits are
 * reopened with the LDAP user and password and turned into ADGroupDetail objects. The other is
 * AccountManagement's PrincipalContext, retried with ".local" removed from the domain name. Create
 * and update both fill an ADGroupDetail and hand it to SetPropertiesForGroup, which updates or
 * creates by sAMAccountName and returns "" or a message. RemoveGroup checks that the group exists
 * and has no members before it deletes through a GroupPrincipal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;


using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
	public partial class ActiveDirectoryMethods
	{
		/// <summary>
		/// Methods for managing Groups
		/// </summary>
		[Description("Methods for managing Groups")]
		public class Groups : ActiveDirectoryMethods
		{
			/// <summary>
			/// Group operations. They bind with the shared credentials of the base class.
			/// </summary>
			public Groups(ActiveDirectoryCredentials activeDirectoryCredentials) : base(activeDirectoryCredentials) { }

			#region "Public methods, CRUD"

			#region "[Create]"

			/// <summary>
			/// Delegates to SetPropertiesForGroup, so an existing group with this name is updated
			/// rather than reported as a conflict.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Create group")]
			[Description("Creates Active Directory Group")]
			[HasSideEffects(true)]
			public string CreateGroup([ParameterDisplayName("Group name")] string loginName,
				[ParameterDisplayName("Email address"), Optional] string emailAddress,
				[ParameterDisplayName("Managed by name"), Optional] string managedByName,
				[ParameterDisplayName("Group type"), Optional] string groupType,
				[ParameterDisplayName("Security group"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool securityGroup,
				[ParameterDisplayName("Description"), Optional] string description,
				[ParameterDisplayName("Notes")] string notes)
			{

				// Each argument is copied as it stands. What ADGroupDetail.Save later does with a
				// null string or a false flag is decided there, not here.
				ADGroupDetail details = new ADGroupDetail()
				{
					LoginName = loginName,
					EmailAddress = emailAddress,
					ManagedByName = managedByName,
					GroupType = groupType,
					SecurityGroup = securityGroup,
					Description = description,
					Notes = notes
				};

				// loginName is both the lookup key and, for a new group, the text written as CN
				// and sAMAccountName. A group created here therefore has matching CN and account
				// name.
				return SetPropertiesForGroup(details.LoginName, details);
			}

			#endregion

			#region "[Retrieve]"

			/// <summary>
			/// If throwOnError is anything but true, failures and misses return null. Otherwise an
			/// exception is thrown.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get group")]
			[Description("Gets a certain group from Active Directory")]
			[HasSideEffects(false)]
			public GroupPrincipal GetGroup([ParameterDisplayName("Group name")] string groupName, [ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
			{
				// Stays null when both contexts fail and the error is swallowed. The not-found
				// check below then treats that the same as a miss.
				GroupPrincipal grp = null;

				try
				{
					try
					{
						// The untyped FindByIdentity accepts several identity forms, such as
						// sAMAccountName, name, DN, SID or GUID. groupName can therefore match
						// more broadly than the exact sAMAccountName searches elsewhere in this
						// class.
						using (var context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
							grp = PrincipalGroupe(context, groupName);
					}
					catch
					{
						// Second attempt with ".local" removed from the domain name, used when the
						// first context fails.
						var dn = Credentials.DomainName.Replace(".local", "");

						// If this second bind or lookup also throws, the outer catch decides
						// whether to rethrow or to leave grp null.
						using (var context = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
							grp = PrincipalGroupe(context, groupName);
					}
				}
				catch
				{
					// throw; rethrows the exception from the second attempt with its stack intact.
					// The first attempt's exception has already been discarded.
					if (throwOnError == true) { throw; }
				}
				
				if(grp == null){
				 // Only the literal value true passes this comparison, so a null throwOnError
				 // behaves like false and the method returns null.
				 if (throwOnError == true) { throw new Exception("No group named '" + groupName + "' was found."); }
				}

				// RemoveGroup uses this result only as a null test for existence.
				return grp;
			}

			private GroupPrincipal PrincipalGroupe(PrincipalContext context, string groupName)
			{
				// Returns null when nothing matches the identity. The context is supplied by the
				// caller and disposed there.
				return GroupPrincipal.FindByIdentity(context, groupName);
			}

			/// <summary>
			/// Looks the group up by sAMAccountName. Lookup errors are treated the same as not
			/// found.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get group properties")]
			[Description("Get information about specified Group.")]
			[HasSideEffects(false)]
			public ADGroupDetail GetGroupProperties([ParameterDisplayName("Group name")] string groupName, [ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
			{
				ADGroupDetail details;

				try
				{
					using (var searcher = new DirectorySearcher(SearchRoot))
					{
						// Because the value is escaped, a name such as "x(1)" is sent as
						// "x\281\29" and matches literally. If there are several hits, FindOne
						// takes the first.
						searcher.Filter = "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(groupName) + "))";
						var result = searcher.FindOne();
						if (result != null)
						{
							// The hit is reopened by path with the configured LDAP user, so
							// ADGroupDetail.Get reads with those credentials.
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								details = ADGroupDetail.Get(entryToGetProps);
								return details;
							}
						}

						// Reached only when FindOne found nothing. The found case has already
						// returned from inside the using.
						details = null;
					}
				}
				catch (Exception)
				{
					// Bind, search and read errors all end up here and are treated exactly like a
					// missing group.
					details = null;
				}

				if (details == null)
				{
					// As in GetGroup, a null throwOnError gives null instead of an exception.
					if (throwOnError == true)
						throw new Exception("No group named '" + groupName + "' was found.");
				}

				return details;
			}

			[ApiMethod()]
			[DisplayName("Get groups")]
			[Description("Gets all Groups in Active Directory")]
			[HasSideEffects(false)]
			public List<ADGroupDetail> GetGroups()
			{
				// Unlike GetGroupProperties, this method catches nothing. A failure in the search
				// or in ADGroupDetail.Get reaches the caller.
				List<ADGroupDetail> list = new List<ADGroupDetail>();

				using (var searcher = new DirectorySearcher(SearchRoot))
				{
					// Matches every group object under SearchRoot, using the searcher's default
					// subtree scope.
					searcher.Filter = "(&(objectClass=group))";

					// Disposing the collection releases the underlying search once the loop ends.
					using (var results = searcher.FindAll())
					if (results != null)
					{
						foreach (SearchResult result in results)
						{
							// Each group is opened as its own entry and disposed as soon as its
							// details have been read.
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								var details = ADGroupDetail.Get(entryToGetProps);
								list.Add(details);
							}
						}
					}
				}
				return list;
			}

			/// <summary>
			/// Matching is case-insensitive and done in memory after fetching every group. A null
			/// LoginName, Description or EmailAddress on any group throws.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get list of groups based on criteria")]
			[Description("Gets groups that meet certain criteria")]
			[HasSideEffects(false)]
			public List<ADGroupDetail> GetListOfGroupsBasedOnCriteria([ParameterDisplayName("Criteria")] string criteria)
			{
				// For example, criteria "Fin" keeps a group named "finance-ro" and one whose
				// description holds "FINANCIAL", because both sides are lower-cased before
				// Contains.
				List<ADGroupDetail> returnValue = new List<ADGroupDetail>();

				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					searcher.Filter = "(&(objectClass=group))";

					using (var results = searcher.FindAll())
					if (results != null)
					{
						foreach (SearchResult result in results)
						{
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								var props = ADGroupDetail.Get(entryToGetProps);
								// The three tests short-circuit. Description is read only when the
								// login name missed, and EmailAddress only when both earlier tests
								// missed.
								if (
								   (props.LoginName.ToLower().Contains(criteria.ToLower()))
												 || (props.Description.ToLower().Contains(criteria.ToLower()))
												 || (props.EmailAddress.ToLower().Contains(criteria.ToLower())))
								{
									returnValue.Add(props);
								}
							}
						}
					}
				}
				return returnValue;
			}

			[ApiMethod()]
			[DisplayName("Get list of groups based on criteria by login name")]
			[Description("Gets the name of the list of groups based on criteria by login (SAMAccountName).")]
			[HasSideEffects(false)]
			public List<ADGroupDetail> GetListOfGroupsBasedOnCriteriaByLoginName([ParameterDisplayName("Criteria")] string criteria)
			{
				// Unlike the criteria method above, this one filters on the server and matches the
				// account name only.
				List<ADGroupDetail> retVal = new List<ADGroupDetail>();

				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// Only the exact empty string lists every group. Null falls through to a
					// filter with an empty wildcard value.
					if (criteria == "")
					{
						searcher.Filter = "(&(objectClass=group))";
					}
					else
					{
						// For example, criteria "adm" becomes (sAMAccountName=*adm*), which
						// matches "Admins" and "sysadm". A literal "(" in the input is sent
						// escaped.
						searcher.Filter = "(&(objectClass=group)(sAMAccountName=*" + EscapeLdapFilterValue(criteria) + "*))";
					}

					using (var resultsFound = searcher.FindAll())
					if (resultsFound != null)
					{
						foreach (SearchResult result in resultsFound)
						{
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								var props = ADGroupDetail.Get(entryToGetProps);
								// Every hit is kept, with no further filtering in memory.
								retVal.Add(props);
							}
						}
					}
				}
				return retVal;
			}

			#endregion

			#region "[Update]"

			/// <summary>
			/// Same upsert as CreateGroup, so updating a missing group creates it.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Update group")]
			[Description("Updates Active Directory Group")]
			[HasSideEffects(true)]
			public string UpdateGroup([ParameterDisplayName("Group name")] string loginName,
				[ParameterDisplayName("Email address")] string emailAddress,
				[ParameterDisplayName("Managed by name")] string managedByName,
				[ParameterDisplayName("Group type")] string groupType,
				[ParameterDisplayName("Security group"), ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool securityGroup,
				[ParameterDisplayName("Description")] string description,
				[ParameterDisplayName("Notes")] string notes)
			{
				// Builds the same detail object as CreateGroup, except that no parameter here is
				// marked Optional.
				ADGroupDetail details = new ADGroupDetail();
				details.LoginName = loginName;
				details.EmailAddress = emailAddress;
				details.ManagedByName = managedByName;
				details.GroupType = groupType;
				details.SecurityGroup = securityGroup;
				details.Description = description;
				details.Notes = notes;

				// Returns "" on success, or the error text caught by SetPropertiesForGroup.
				return SetPropertiesForGroup(details.LoginName, details);
			}

			#endregion

			#region "[Delete]"

			/// <summary>
			/// Returns "" on success or a message. The membership count runs only when the group
			/// exists.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Remove group")]
			[Description("Removes Group from Active Directory")]
			[HasSideEffects(true)]
			public string RemoveGroup([ParameterDisplayName("Group name")] string groupName)
			{
				// GetGroup is called with throwOnError false. A bind failure on both domain names
				// therefore looks like a missing group and gives the does-not-exist message.
				string retVal = string.Empty;
				if (GetGroup(groupName, false) == null) retVal = "Group with given name does not exist";
				// A group that still has members is refused. GroupMembersCount can throw here,
				// outside the try block.
				else if (GroupMembersCount(groupName) > 0) retVal = "Group cannot be deleted because it has members.";
				// Either precondition message is returned before any delete is attempted.
				if (!string.IsNullOrEmpty(retVal)) return retVal;

				try
				{
					// Only the configured domain name is used here, without the ".local" retry
					// that GetGroup and GroupMembersCount apply.
					using (var context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					using (var grp = PrincipalGroupe(context, groupName))
					{
						// The group is looked up again in this context. If it has disappeared
						// since the checks above, nothing is deleted and "" is returned.
						if (grp != null) grp.Delete();
					}


				}
				catch (Exception ex)
				{

					// A failed bind or delete comes back as text and is not thrown.
					retVal = GetExceptionMessage(ex);
				}


				return retVal;
			}

			#endregion

			#region "[Other]"

			/// <summary>
			/// Exact, case-insensitive sAMAccountName match among group objects only.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Group exists")]
			[Description("Checks if Group exists in Active Directory")]
			[HasSideEffects(false)]
			public bool GroupExists([ParameterDisplayName("Group name")] string groupName)
			{
				// Search errors are not caught, so an unreachable directory throws instead of
				// returning false.
				bool retVal = false;
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					searcher.Filter = "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(groupName) + "))";
					// Existence is decided by FindOne alone, and no attributes of the hit are
					// read.
					retVal = (searcher.FindOne() != null);
				}

				return retVal;
			}

			#endregion
			#endregion
		}
	}
}
