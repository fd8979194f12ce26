/*
 * Exposes user account operations on top of the base class's credentials and search roots. Most
 * methods search SearchRoot for an escaped sAMAccountName, reopen the hit with the LDAP user and
 * password, and read it through ADUserDetail.Get or ADProperties.GetProperty. Enabling, deleting,
 * existence and credential checks instead use AccountManagement's PrincipalContext, retrying with
 * ".local" removed from the domain name when the first attempt throws. Create and update copy
 * their arguments into an ADUserDetail and hand it to SetPropertiesForUserAccount. Writers return
 * "" or an error text, while readers throw, return empty values or swallow errors, depending on
 * the method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
	public partial class ActiveDirectoryMethods
	{

		#region Users

		/// <summary>
		/// Methods for managing Users
		/// </summary>
		[Description("Methods for managing Users")]
		public class Users : ActiveDirectoryMethods
		{
			/// <summary>
			/// User operations. Every lookup is by sAMAccountName unless noted otherwise.
			/// </summary>
			public Users(ActiveDirectoryCredentials activeDirectoryCredentials) : base(activeDirectoryCredentials) { }

			#region "Public methods, CRUD"

			#region "[Retrieve]" props

			/// <summary>
			/// accountName takes priority over criteria. With neither given, all person users are
			/// listed. Any error returns the partial list.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get list of users based on criteria")]
			[Description("Get Users that meet certain criteria")]
			[HasSideEffects(false)]
			public List<ADUserDetail> GetListOfUsersBasedOnCriteria(
				[ParameterDisplayName("Criteria"), Optional] string criteria,
				[ParameterDisplayName("Account name"), Optional] string accountName)
			{
				// Created before the try, so the empty catch at the end can still return it.
				var retVal = new List<ADUserDetail>();
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// Only null or "" count as not given. A value of spaces is used as search
						// text, so accountName " " searches for names containing a space.
						if (string.IsNullOrEmpty(accountName) && string.IsNullOrEmpty(criteria))
						{
							// objectCategory=person keeps out computer accounts, which also carry
							// objectClass user. The two branches below do not add it, so a
							// matching computer account can appear in their results.
							searcher.Filter = "(&(objectCategory=person)(objectClass=user))";
						}
						else if (!string.IsNullOrEmpty(accountName))
						{
							// A substring match on sAMAccountName only, so "ann" also finds
							// "joann".
							searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName=*{0}*))", EscapeLdapFilterValue(accountName));
						}
						else
						{
							// The same escaped criteria text goes into all four attributes through
							// the single {0} placeholder.
							searcher.Filter = string.Format("(&(objectClass=user)(|(mail=*{0}*)(sn=*{0}*)(givenName=*{0}*)(sAMAccountName=*{0}*)))", EscapeLdapFilterValue(criteria));
						}
						// Results are added one by one inside the try, so an exception keeps
						// whatever was gathered before it.
						using (var results = searcher.FindAll())
						if (results != null)
						{
							foreach (SearchResult result in results)
							{
								// Each hit is reopened with the configured credentials before
								// ADUserDetail.Get reads it, and is disposed right after.
								using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
								{
									var details = ADUserDetail.Get(entryToGetProps);
									retVal.Add(details);
								}
							}
						}
					}
				}
				catch { }
				// An empty list can mean no match or a failure before the first result; the caller
				// cannot tell which.
				return retVal;
			}

			/// <summary>
			/// Returns "" when the name is empty or not found. The value is read through the ADSI
			/// PasswordExpirationDate property and formatted with the current culture.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get password expiration date")]
			[Description("Get user's password expiration date")]
			[HasSideEffects(false)]
			public string GetPasswordExpirationDate([ParameterDisplayName("Username")] string userName)
			{
				// Stays "" unless a user is found and the ADSI call succeeds.
				var retVal = "";

				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// A null or empty name skips the search entirely.
					if (!string.IsNullOrEmpty(userName))
					{
						// Exact escaped match. If there are several hits, FindOne takes the first.
						searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));

						var result = searcher.FindOne();
						if (result != null)
						{
							// result.GetDirectoryEntry binds like the search root rather than
							// through an explicit credential pair. Errors from the search or from
							// InvokeGet are not caught and reach the caller.
							retVal = result.GetDirectoryEntry().InvokeGet("PasswordExpirationDate").ToString();
						}
					}
				}
				// Returns "" for an empty name or a user that is not found.
				return retVal;
			}

			[ApiMethod()]
			[DisplayName("Get user's properties")]
			[Description("Get User's properties")]
			[HasSideEffects(false)]
			public ADUserDetail GetUserProperties([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
			{
				// Starts null, so an empty name, a miss and a swallowed error all reach the same
				// not-found check below.
				ADUserDetail details = null;
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// An empty name never searches. With throwOnError true it therefore ends
						// in the not-found exception.
						if (!string.IsNullOrEmpty(userName))
						{
							searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));

							var result = searcher.FindOne();
							if (result != null)
							{
								// The hit is reopened by path with the LDAP user and password
								// before its attributes are read.
								using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
								{
									details = ADUserDetail.Get(entryToGetProps);
								}
							}
						}
					}
				}
				catch
				{
					// With false or null, the error is swallowed, details stays null, and null is
					// returned.
					if (throwOnError == true) { throw; }
				}
				if (details == null)
				{
					// For example, a missing "jdoe" with the default throwOnError raises "No user
					// named 'jdoe' was found.".
					if (throwOnError == true) { throw new Exception("No user named '" + userName + "' was found."); }
				}

				// Null only when throwOnError is not true.
				return details;
			}

			/// <summary>
			/// Every failure collapses to string.Empty, so an empty value cannot be told apart from
			/// an error.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get user property")]
			[Description("Get User property. Returns empty string if operation fails (due to user not existing, property not existing or other issues)")]
			[HasSideEffects(false)]
			public string GetUserProperty([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Property name")] string propertyName)
			{
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// An empty name skips the search and falls through to the final empty
						// return.
						if (!string.IsNullOrEmpty(userName))
						{
							// Exact escaped sAMAccountName match among user objects.
							searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";

							var result = searcher.FindOne();
							if (result != null)
							{
								// The entry is disposed once the return value has been read, even
								// though the return happens inside the using.
								using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
								{
									// propertyName is passed as given. How a missing or
									// multi-valued attribute turns into text is decided by
									// ADProperties.GetProperty.
									return ADProperties.GetProperty(de, propertyName);
								}
							}
						}
					}
				}
				catch
				{
					// Search, bind and read failures all collapse to this value.
					return string.Empty;
				}
				// Reached for an empty name or a user that is not found.
				return string.Empty;
			}
			#endregion

			#region "[Ext]"

			/// <summary>
			/// Writes a single-valued string to any attribute name given. Returns "" on success,
			/// otherwise a not-found or error message.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Set user property")]
			[HasSideEffects(true)]
			public string SetUserProperty([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Property name")] string propertyName, [ParameterDisplayName("Value")] string value)
			{
				// Not-found cases return their own message from inside the try. Only thrown errors
				// go through the catch.
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// An empty name is answered with a message instead of a search.
						if (!string.IsNullOrEmpty(userName))
						{
							// Exact escaped match. If there are several hits, FindOne takes the
							// first.
							searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";

							var result = searcher.FindOne();
							if (result != null)
							{
								// The write uses an entry opened with the configured LDAP user, so
								// that account needs write rights on the attribute.
								using (var user = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
								{
									// Assigning Value replaces every existing value of the
									// attribute with this single string, and a null value clears
									// it. Nothing reaches the directory until CommitChanges.
									user.Properties[propertyName].Value = value;
									// An unknown attribute name or a value the schema rejects
									// fails here and is caught below.
									user.CommitChanges();
								}

							}
							else { return "User '" + userName + "' not found"; }
						}

						else { return "No 'Username' provided"; }
					}
				}
				catch (Exception ex)
				{
					// The error comes back as text, and the attribute is left as it was unless the
					// commit had already succeeded.
					return GetExceptionMessage(ex);
				}


				// Empty means the value was committed.
				return string.Empty;
			}

			/// <summary>
			/// Members are read through the ADSI "members" call, so only direct members are
			/// included. Any failure discards the whole list.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get all properties for users in group")]
			[Description("Get property values for users in group, property names are separated by provided delimiter. Returns empty list if any errors occurs.")]
			[HasSideEffects(false)]
			public List<ADUserWithProperty> GetPropertyForUsersInGroup([ParameterDisplayName("Group name")] string groupName, [ParameterDisplayName("Property name")] string propertyName)
			{
				// Filled inside the try, so the empty catch returns whatever members were added
				// before an error.
				var retVal = new List<ADUserWithProperty>();

				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// The group is found by its exact escaped sAMAccountName among group
						// objects.
						searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
						var result = searcher.FindOne();
						if (result != null)
						{
							// The group entry is opened with the LDAP credentials before its
							// member list is enumerated.
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{

								// The ADSI members call returns native member objects. Each one is
								// wrapped by the DirectoryEntry(object) constructor below rather
								// than reopened by path.
								foreach (object member in (IEnumerable)entryToGetProps.Invoke("members", null))
								{
									using (DirectoryEntry u = new DirectoryEntry(member))
									{
										// Only LoginName is taken from the full detail object. The
										// requested attribute is read separately from the same
										// entry.
										var user = ADUserDetail.Get(u);
										var r = new ADUserWithProperty()
										{
											LoginName = user.LoginName,
											PropertyName = propertyName,
											PropertyValue = ADProperties.GetProperty(u, propertyName)
										};
										// One row for each member. If the attribute is missing,
										// the row is still added, with whatever GetProperty
										// returns for it.
										retVal.Add(r);
									}
								}

							}
						}
					}
				}
				catch
				{
				}

				// A missing group gives an empty list. A failure partway gives the rows added
				// before it.
				return retVal;
			}


			/// <summary>
			/// PropertyValues uses the same delimiter as the input, for example "mail;title" gives
			/// "a@x;Manager". Empty names are dropped by the split.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get property values for users in group")]
			[Description("Get property values for users in group, property names are separated by provided delimiter.  Returns empty list if any errors occurs.")]

			[HasSideEffects(false)]

			public List<ADUserWithProperties> GetPropertyForUsersInGroupExt(
				[ParameterDisplayName("Group name")] string groupName,
				[ParameterDisplayName("Property names")] string propertyNames,
				[ParameterDisplayName("Delimiter")] string delimiter)
			{
				// As in the single-property variant, the empty catch returns the rows collected
				// before any error.
				var retVal = new List<ADUserWithProperties>();

				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// Same exact group lookup as GetPropertyForUsersInGroup.
						searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
						var result = searcher.FindOne();
						if (result != null)
						{
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								// Each member is again a native ADSI object wrapped in a
								// DirectoryEntry, not reopened by path.
								foreach (object member in (IEnumerable)entryToGetProps.Invoke("members", null))
								{
									using (DirectoryEntry de = new DirectoryEntry(member))
									{
										var user = ADUserDetail.Get(de);
										// The names are split again for each member. The result is
										// the same each time.
										string[] props = propertyNames.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

										// PropertyNames and Delimiter echo the caller's raw input,
										// while the values come from the split list. The two can
										// therefore differ in the number of segments.
										var p = new ADUserWithProperties()
										{
											LoginName = user.LoginName,
											PropertyNames = propertyNames,
											Delimiter = delimiter
										};

										// For example, with propertyNames ";mail;;title" and
										// delimiter ";", the split keeps two names. The output
										// then holds two values and one delimiter, while
										// PropertyNames still shows the original text with its
										// empty segments.
										var sb = new StringBuilder();
										for (int i = 0; i < props.Length; i++)
										{
											var prop = props[i];
											sb.Append(ADProperties.GetProperty(de, prop));
											// The delimiter goes only between values, never after
											// the last one.
											if (i < props.Length - 1) sb.Append(delimiter);
										}
										// If every name was empty, the loop does not run and the
										// value is "".
										p.PropertyValues = sb.ToString();
										retVal.Add(p);
									}
								}

							}
						}
					}
				}
				catch
				{
				}

				// A missing group gives an empty list.
				return retVal;
			}
			#endregion

			#region "[Create]"

			/// <summary>
			/// The upsert is keyed by loginName, which becomes sAMAccountName. userLogonName maps
			/// to UserPrincipalName.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Create user account")]
			[Description("Create an Active Directory User. Returns empty string if succesful.")]
			[HasSideEffects(true)]
			public string CreateUserAccount(
				[ParameterDisplayName("User logon name"), Optional] string userLogonName,
				[ParameterDisplayName("Login name"), Optional] string loginName,
				[ParameterDisplayName("First name"), Optional] string firstName,
				[ParameterDisplayName("Middle name"), Optional] string middleName,
				[ParameterDisplayName("Last name"), Optional] string lastName,
				[ParameterDisplayName("Display name"), Optional] string displayName,
				[ParameterDisplayName("Title"), Optional] string title,
				[ParameterDisplayName("Street address"), Optional] string streetAddress,
				[ParameterDisplayName("City"), Optional] string city,
				[ParameterDisplayName("State"), Optional] string state,
				[ParameterDisplayName("Postal code"), Optional] string postalCode,
				[ParameterDisplayName("Country (USA)"), Optional] string country,
				[ParameterDisplayName("Country Code (ex: 840)"), Optional] string countryCode,
				[ParameterDisplayName("Country Notation (ex: US)"), Optional] string countryNotation,
				[ParameterDisplayName("Home phone"), Optional] string homePhone,
				[ParameterDisplayName("IP phone"), Optional] string ipPhone,
				[ParameterDisplayName("Telephone number"), Optional] string telephoneNumber,
				[ParameterDisplayName("Mobile phone"), Optional] string mobilePhone,
				[ParameterDisplayName("Fax"), Optional] string fax,
				[ParameterDisplayName("Email address"), Optional] string emailAddress,
				[ParameterDisplayName("Company"), Optional] string company,
				[ParameterDisplayName("Department"), Optional] string department,
				[ParameterDisplayName("Office name"), Optional] string officeName,
				[ParameterDisplayName("Manager name"), Optional] string managerName,
				[ParameterDisplayName("Description"), Optional] string description,
				[ParameterDisplayName("Notes"), Optional] string notes,
				[ParameterDisplayName("Enabled"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool enabled,
				[ParameterDisplayName("Container"), Optional] string container,
				[ParameterDisplayName("Employee i d"), Optional] string employeeID,
				[ParameterDisplayName("Employee number"), Optional] string employeeNumber,
				[ParameterDisplayName("Organization"), Optional] string organization,
				[ParameterDisplayName("Profile path"), Optional] string profilePath,
				[ParameterDisplayName("Script path"), Optional] string scriptPath,
				[ParameterDisplayName("Home drive"), Optional] string homeDrive,
				[ParameterDisplayName("Home directory"), Optional] string homeDirectory,
				[ParameterDisplayName("Terminal services home drive"), Optional] string terminalServicesHomeDrive,
				[ParameterDisplayName("Terminal services home directory"), Optional] string terminalServicesHomeDirectory,
				[ParameterDisplayName("Terminal services profile path"), Optional] string terminalServicesProfilePath,
				[ParameterDisplayName("Terminal services initial program"), Optional] string terminalServicesInitialProgram,
				[ParameterDisplayName("Terminal services work directory"), Optional] string terminalServicesWorkDirectory,
				[ParameterDisplayName("Reconnection action"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool reconnectionAction,
				[ParameterDisplayName("Enable remote control"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool enableRemoteControl,
				[ParameterDisplayName("Allow logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool allowLogon,
				[ParameterDisplayName("Broken connection action"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool brokenConnectionAction,
				[ParameterDisplayName("Connect client drives at logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool connectClientDrivesAtLogon,
				[ParameterDisplayName("Connect client printers at logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool connectClientPrintersAtLogon,
				[ParameterDisplayName("Default to main printer"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool defaultToMainPrinter,
				[ParameterDisplayName("Max connection time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxConnectionTime,
				[ParameterDisplayName("Max disconnection time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxDisconnectionTime,
				[ParameterDisplayName("Max idle time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxIdleTime,
				[ParameterDisplayName("Common name"), Optional] string commonName,
				[ParameterDisplayName("Account expiration date"), Optional] string accountExpirationDate
				)
			{
				// Copies each argument onto a fresh ADUserDetail. What ADUserDetail.Save writes
				// for null strings, false flags and zero times is decided there.
				ADUserDetail details = new ADUserDetail();
				details.LoginName = loginName;
				details.FirstName = firstName;
				details.MiddleName = middleName;
				details.LastName = lastName;
				details.DisplayName = displayName;
				details.Title = title;
				details.StreetAddress = streetAddress;
				details.City = city;
				details.State = state;
				details.PostalCode = postalCode;
				details.Country = country;
				details.CountryCode = countryCode;
				details.CountryNotation = countryNotation;
				details.HomePhone = homePhone;
				// The IP phone argument is stored in the Extension property.
				details.Extension = ipPhone;
				details.Mobile = mobilePhone;
				details.TelephoneNumber = telephoneNumber;
				details.Fax = fax;
				details.EmailAddress = emailAddress;
				details.ManagerName = managerName;
				details.Company = company;
				details.Department = department;
				// The office name argument is stored in PhysicalDeliveryOfficeName.
				details.PhysicalDeliveryOfficeName = officeName;
				details.Description = description;
				details.Notes = notes;
				details.Enabled = enabled;
				details.EmployeeID = employeeID;
				details.EmployeeNumber = employeeNumber;
				// SetPropertiesForUserAccount uses Container twice: as the parent for a new user,
				// and as the move target for an existing one.
				details.Container = container;
				details.Organization = organization;
				// The expiration date stays a string here, and turning it into a directory value
				// is left to ADUserDetail.Save.
				details.AccountExpiry = accountExpirationDate;
				details.ProfilePath = profilePath;
				details.ScriptPath = scriptPath;
				details.UserPrincipalName = userLogonName;
				details.HomeDrive = homeDrive;
				details.HomeDirectory = homeDirectory;
				details.TerminalServicesHomeDrive = terminalServicesHomeDrive;
				details.TerminalServicesHomeDirectory = terminalServicesHomeDirectory;
				details.TerminalServicesProfilePath = terminalServicesProfilePath;
				details.TerminalServicesInitialProgram = terminalServicesInitialProgram;
				details.TerminalServicesWorkDirectory = terminalServicesWorkDirectory;
				details.ReconnectionAction = reconnectionAction;
				details.EnableRemoteControl = enableRemoteControl;
				details.AllowLogon = allowLogon;
				details.BrokenConnectionAction = brokenConnectionAction;
				details.ConnectClientDrivesAtLogon = connectClientDrivesAtLogon;
				details.ConnectClientPrintersAtLogon = connectClientPrintersAtLogon;
				details.DefaultToMainPrinter = defaultToMainPrinter;
				details.MaxConnectionTime = maxConnectionTime;
				details.MaxDisconnectionTime = maxDisconnectionTime;
				details.MaxIdleTime = maxIdleTime;
				// For a new user, the CN comes from DisplayName or the login name in
				// SetPropertiesForUserAccount, not from this value.
				details.CommonName = commonName;
				// loginName is passed both as the lookup key and inside details. The result is ""
				// on success, or the error text caught by the upsert.
				return SetPropertiesForUserAccount(details.LoginName, details);
			}
			#endregion

			#region "[Update]"

			/// <summary>
			/// Uses the same upsert as CreateUserAccount, so an unknown loginName creates a user.
			/// Unlike Create, country code, country notation and the terminal services profile
			/// path, initial program and work directory are not set here, while commonName and
			/// account expiry are.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Update user account")]
			[Description("Updates Active Directory User. Returns empty string if succesful.")]
			[HasSideEffects(true)]
			public string UpdateUserAccount(
				[ParameterDisplayName("User logon name"), Optional] string userLogonName,
				[ParameterDisplayName("Login name"), Optional] string loginName,
				[ParameterDisplayName("First name"), Optional] string firstName,
				[ParameterDisplayName("Middle name"), Optional] string middleName,
				[ParameterDisplayName("Last name"), Optional] string lastName,
				[ParameterDisplayName("Display name"), Optional] string displayName,
				[ParameterDisplayName("Title"), Optional] string title,
				[ParameterDisplayName("Street address"), Optional] string streetAddress,
				[ParameterDisplayName("City"), Optional] string city,
				[ParameterDisplayName("State"), Optional] string state,
				[ParameterDisplayName("Postal code"), Optional] string postalCode,
				[ParameterDisplayName("Country"), Optional] string country,
				[ParameterDisplayName("Home phone"), Optional] string homePhone,
				[ParameterDisplayName("IP phone"), Optional] string ipPhone,
				[ParameterDisplayName("Telephone number"), Optional] string telephoneNumber,
				[ParameterDisplayName("Mobile phone"), Optional] string mobilePhone,
				[ParameterDisplayName("Fax"), Optional] string fax,
				[ParameterDisplayName("Email address"), Optional] string emailAddress,
				[ParameterDisplayName("Company"), Optional] string company,
				[ParameterDisplayName("Department"), Optional] string department,
				[ParameterDisplayName("Office name"), Optional] string officeName,
				[ParameterDisplayName("Manager name"), Optional] string managerName,
				[ParameterDisplayName("Description"), Optional] string description,
				[ParameterDisplayName("Notes"), Optional] string notes,
				[ParameterDisplayName("Enabled"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool enabled,
				[ParameterDisplayName("Container"), Optional] string container,
				[ParameterDisplayName("Employee i d"), Optional] string employeeID,
				[ParameterDisplayName("Employee number"), Optional] string employeeNumber,
				[ParameterDisplayName("Organization"), Optional] string organization,
				[ParameterDisplayName("Profile path"), Optional] string profilePath,
				[ParameterDisplayName("Script path"), Optional] string scriptPath,
				[ParameterDisplayName("Home drive"), Optional] string homeDrive,
				[ParameterDisplayName("Home directory"), Optional] string homeDirectory,
				[ParameterDisplayName("Terminal services home drive"), Optional] string terminalServicesHomeDrive,
				[ParameterDisplayName("Terminal services home directory"), Optional] string terminalServicesHomeDirectory,
				[ParameterDisplayName("Terminal services profile path"), Optional] string terminalServicesProfilePath,
				[ParameterDisplayName("Terminal services initial program"), Optional] string terminalServicesInitialProgram,
				[ParameterDisplayName("Terminal services work directory"), Optional] string terminalServicesWorkDirectory,
				[ParameterDisplayName("Reconnection action"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool reconnectionAction,
				[ParameterDisplayName("Enable remote control"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool enableRemoteControl,
				[ParameterDisplayName("Allow logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool allowLogon,
				[ParameterDisplayName("Broken connection action"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool brokenConnectionAction,
				[ParameterDisplayName("Connect client drives at logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool connectClientDrivesAtLogon,
				[ParameterDisplayName("Connect client printers at logon"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool connectClientPrintersAtLogon,
				[ParameterDisplayName("Default to main printer"), Optional, ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool defaultToMainPrinter,
				[ParameterDisplayName("Max connection time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxConnectionTime,
				[ParameterDisplayName("Max disconnection time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxDisconnectionTime,
				[ParameterDisplayName("Max idle time"), Optional, ParameterPattern(@"{.*}$|^\d*$")] int maxIdleTime,
				[ParameterDisplayName("Common name"), Optional] string commonName,
				[ParameterDisplayName("Account expiration date"), Optional] string accountExpirationDate
				)
			{
				// A fresh detail object is built on each call, so nothing is read from the
				// existing account. Every field comes from the arguments, including those left
				// out.
				ADUserDetail details = new ADUserDetail();
				details.LoginName = loginName;
				details.FirstName = firstName;
				details.MiddleName = middleName;
				details.LastName = lastName;
				details.DisplayName = displayName;
				details.Title = title;
				details.StreetAddress = streetAddress;
				details.City = city;
				details.State = state;
				details.PostalCode = postalCode;
				details.Country = country;
				details.HomePhone = homePhone;
				details.Extension = ipPhone;
				details.Mobile = mobilePhone;
				details.TelephoneNumber = telephoneNumber;
				details.Fax = fax;
				details.EmailAddress = emailAddress;
				details.ManagerName = managerName;
				details.Company = company;
				details.Department = department;
				details.PhysicalDeliveryOfficeName = officeName;
				details.Description = description;
				details.Notes = notes;
				details.Enabled = enabled;
				details.EmployeeID = employeeID;
				details.EmployeeNumber = employeeNumber;
				// A non-empty Container moves an existing account after its attributes are saved.
				details.Container = container;
				details.Organization = organization;
				details.ProfilePath = profilePath;
				details.ScriptPath = scriptPath;
				details.UserPrincipalName = userLogonName;
				details.HomeDrive = homeDrive;
				details.HomeDirectory = homeDirectory;
				details.TerminalServicesHomeDrive = terminalServicesHomeDrive;
				details.TerminalServicesHomeDirectory = terminalServicesHomeDirectory;
				details.ReconnectionAction = reconnectionAction;
				details.EnableRemoteControl = enableRemoteControl;
				details.AllowLogon = allowLogon;
				details.BrokenConnectionAction = brokenConnectionAction;
				details.ConnectClientDrivesAtLogon = connectClientDrivesAtLogon;
				details.ConnectClientPrintersAtLogon = connectClientPrintersAtLogon;
				details.DefaultToMainPrinter = defaultToMainPrinter;
				details.MaxConnectionTime = maxConnectionTime;
				details.MaxDisconnectionTime = maxDisconnectionTime;
				details.MaxIdleTime = maxIdleTime;
				details.CommonName = commonName;
				details.AccountExpiry = accountExpirationDate;
				// Returns "" on success, or the caught error text, exactly as CreateUserAccount
				// does.
				return SetPropertiesForUserAccount(details.LoginName, details);
			}

			/// <summary>
			/// A user who is not found counts as success and "" is returned. The ".local" fallback
			/// runs only when the first attempt throws.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Activate or deactivate user account")]
			[Description("Activates or deactivates an Active Directory User Account")]
			[HasSideEffects(true)]
			public string ActivateUserAccount([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("Enable"), ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool enable)
			{
				// Stays "" on success and when no principal matches. Only the retry's failure
				// fills it.
				string retVal = "";
				try
				{
					using (var context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						// The untyped FindByIdentity can match userName as sAMAccountName, UPN,
						// DN, SID or GUID, among other forms.
						var principal = UserPrincipal.FindByIdentity(context, userName);

						if (principal != null)
						{
							// Setting Enabled changes only the in-memory principal, and the
							// directory is updated by Save.
							principal.Enabled = enable;
							principal.Save();
						}
					}


				}
				catch (Exception)
				{
					// Reached after any exception from the first block, including one thrown by
					// Save after a successful lookup. The whole change is then tried again against
					// the stripped name.
					try
					{
						// For example, "corp.local" becomes "corp". A name without ".local" is
						// unchanged, so the retry then uses the same domain.
						var dn = Credentials.DomainName.Replace(".local", "");
						
						using (var context = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
						{
							var principal = UserPrincipal.FindByIdentity(context, userName);

							if (principal != null)
							{
								principal.Enabled = enable;
								principal.Save();
							}
						}

					}
					catch (Exception ex)
					{
						// Only the retry's error is reported, and the first exception is dropped.
						retVal = GetExceptionMessage(ex);
					}
				}

				// "" also when the user was not found in either attempt.
				return retVal;
			}

			/// <summary>
			/// Needs the user's old password, unlike ResetUserPassword. Null passwords are passed
			/// as empty strings.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Change user password")]
			[Description("Change password for Active Directory User")]
			[HasSideEffects(true)]
			public string ChangeUserPassword(
										[ParameterDisplayName("Username")] string userName,
										[ParameterDisplayName("Old password")] string oldPassword,
										[ParameterDisplayName("New password")] string newPassword
										)
			{
				// Stays "" for an empty name, a user not found, or success.
				string retVal = "";
				try
				{
					// Intended to use the Encryption-authenticated root, but see SearchRootSSL:
					// the entry that is shared may already be Secure.
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRootSSL))
					{
						// An empty name skips the search and counts as success.
						if (!string.IsNullOrEmpty(userName))
						{
							// Exact escaped match. If there are several hits, FindOne takes the
							// first.
							searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));

							var result = searcher.FindOne();
							if (result != null)
							{
								// GetDirectoryEntry returns a new entry for the hit, bound like
								// the root it was found under.
								using (var entry = result.GetDirectoryEntry())
								{
									// The authentication type is set on this entry before the ADSI
									// call that uses it.
									entry.AuthenticationType = AuthenticationTypes.Encryption;
									// Invoke wraps an ADSI failure, such as a wrong old password
									// or a policy rejection, in a TargetInvocationException. The
									// message returned below is therefore the inner exception's
									// full text.
									entry.Invoke("ChangePassword", new object[] { oldPassword ?? "", newPassword ?? "" });
									// The password itself is set by the ADSI call. No other
									// property of the entry is changed in this method.
									entry.CommitChanges();
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Error text for any failure in search, bind, password change or commit.
					retVal = GetExceptionMessage(ex);
				}
				// Empty on success and also when no user matched.
				return retVal;
			}

			/// <summary>
			/// Only the CN changes. sAMAccountName is left as it was. The new name is not escaped
			/// for a DN.
			/// </summary>
			[ApiMethod()]
			[DisplayName("User rename")]
			[Description("Changes name of the User")]
			[HasSideEffects(true)]
			public string UserRename([ParameterDisplayName("Username")] string userName,
				[ParameterDisplayName("New username")] string newUserName)
			{
				// Stays "" unless an exception occurs, including when no user matched.
				string retVal = "";
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// The lookup is by the old sAMAccountName.
						searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));

						var result = searcher.FindOne();
						if (result != null)
						{
							// The entry is disposed after the rename, and no separate commit is
							// made.
							using (var entry = result.GetDirectoryEntry())
							{
								// Rename keeps the object in its container and changes only the
								// RDN. For example, "Jane Doe" gives CN=Jane Doe in the same OU.
								entry.Rename("cn=" + newUserName);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Errors such as a name that already exists in the container are returned as
					// text.
					retVal = GetExceptionMessage(ex);
				}
				// "" for a successful rename and for a user that was not found.
				return retVal;
			}

			#endregion

			#region "[Delete]"

			/// <summary>
			/// A missing user counts as success. An error from the first domain name triggers a
			/// retry with ".local" removed.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Remove user")]
			[Description("Removes User from Active Directory. Returns empty string if succesful.")]
			[HasSideEffects(true)]
			public string RemoveUser([ParameterDisplayName("Username")] string userName)
			{
				// Stays "" when the user was deleted or was not found.
				string retVal = "";
				try
				{
					using (var context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						// The untyped lookup can match userName in several identity forms, not
						// only sAMAccountName.
						var principal = UserPrincipal.FindByIdentity(context, userName);
						if (principal != null)
						{
							// Principal.Delete removes the account from the directory immediately,
							// and no Save follows.
							principal.Delete();
						}
					}

				}
				catch (Exception)
				{
					// Runs after any exception from the first block, including one from Delete
					// itself. The delete is then attempted again through the stripped domain name.
					try
					{
						var dn = Credentials.DomainName.Replace(".local", "");

						using (var context = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
						{
							var principal = UserPrincipal.FindByIdentity(context, userName);
							if (principal != null)
							{
								principal.Delete();
							}
						}
					}
					catch (Exception ex)
					{
						// Only the retry's error reaches the caller as text.
						retVal = GetExceptionMessage(ex);
					}
				}

				// Empty on success.
				return retVal;
			}

			/// <summary>
			/// Administrative reset through ADSI SetPassword, with no old password needed. A
			/// missing user or empty name still returns "".
			/// </summary>
			[ApiMethod()]
			[DisplayName("Reset user password")]
			[Description("Changes password for User. Returns empty string if succesful.")]
			[HasSideEffects(true)]
			public string ResetUserPassword([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("New password")] string password)
			{
				// Empty unless an exception occurs.
				string retVal = "";
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// An empty name skips the search and counts as success.
						if (!string.IsNullOrEmpty(userName))
						{
							// Exact escaped match. If there are several hits, FindOne takes the
							// first.
							searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
							var result = searcher.FindOne();
							if (result != null)
							{
								using (var entryToResetPass = result.GetDirectoryEntry())
								{
									// SetPassword sets the new password without the old one, and
									// the domain's password policy still applies. A null password
									// is sent as an empty string, which that policy accepts or
									// rejects.
									entryToResetPass.Invoke("SetPassword", new object[] { password ?? "" });
									// The password is set by the ADSI call itself, and this commit
									// follows it.
									entryToResetPass.CommitChanges();
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Invoke wraps ADSI failures, so a policy rejection usually arrives as the
					// inner exception's full text.
					retVal = GetExceptionMessage(ex);
				}
				// Empty on success, for an empty name, and for a user that was not found.
				return retVal;

			}

			#endregion
			#region "[Check]"

			/// <summary>
			/// Matches any object class with this cn, not only users.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Check if user exists by common name")]
			[Description("Checks if user exists")]
			[HasSideEffects(false)]
			public bool CheckIfUserExistsByCommonName([ParameterDisplayName("Common name")] string commonName)
			{
				// Search errors are not caught and reach the caller.
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// The value is escaped, so "A*" matches only a cn that is literally A*.
					searcher.Filter = string.Format("(&(cn={0}))", EscapeLdapFilterValue(commonName));
					searcher.SearchScope = SearchScope.Subtree;
					// Only cn is requested, because existence is all that is checked.
					searcher.PropertiesToLoad.Add("cn");
					return searcher.FindOne() != null;
				}
			}

			/// <summary>
			/// Never returns false: invalid credentials throw. The check runs only when a server
			/// was actually connected.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Check user credentials")]
			[Description("Checks the user credentials and if the username and password are not valid throws exception")]
			[HasSideEffects(false)]
			public bool CheckUserCredentials([ParameterDisplayName("Username")] string userName, [ParameterDisplayName("User password")] string userPassword)
			{
				// Stays false when no server was connected, so the final check throws in that case
				// too.
				bool retVal = false;
				try
				{
					// The context binds with the service account. ValidateCredentials then tests
					// the given name and password separately.
					using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						// An empty ConnectedServer skips validation and leaves the result false.
						if (!string.IsNullOrEmpty(ctx.ConnectedServer))
						{
							// An exception from ValidateCredentials also leads to the retry below.
							retVal = ctx.ValidateCredentials(userName, userPassword);
						}
					}
				}
				catch
				{
					// An exception in this retry is not caught and reaches the caller as it is.
					var dn = Credentials.DomainName.Replace(".local", "");

					using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						if (!string.IsNullOrEmpty(ctx.ConnectedServer))
						{
							retVal = ctx.ValidateCredentials(userName, userPassword);
						}
					}
				}

				// A rejected password and an unreachable server both end in this same exception.
				if (!retVal) { throw new Exception("Invalid credentials."); }

				// Only true can reach this return.
				return retVal;
			}

			[ApiMethod()]
			[DisplayName("User exists (using DirectorySearcher)")]
			[Description("Checks if User exists in Active Directory using DirectorySearcher")]
			[HasSideEffects(false)]
			public bool UserExists([ParameterDisplayName("Username")] string userName)
			{
				// Uses the LDAP search only, with no ".local" retry. Search errors reach the
				// caller.
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// objectClass=user also matches computer accounts, so a computer's
					// sAMAccountName counts as an existing user.
					searcher.Filter = string.Format("(&(objectClass=user)(SAMAccountName={0}))", EscapeLdapFilterValue(userName));
					searcher.SearchScope = SearchScope.Subtree;
					// Existence is decided by FindOne alone.
					return searcher.FindOne() != null;
				}
			}

			/// <summary>
			/// Same question as UserExists, answered through AccountManagement with the ".local"
			/// fallback.
			/// </summary>
			[ApiMethod()]
			[DisplayName("User exists (using PrincipalContext)")]
			[Description("Checks if User exists in Active Directory using PrincipalContext")]
			[HasSideEffects(false)]
			public bool UserExistsExt([ParameterDisplayName("Username")] string userName)
			{
				// The context and principal are both disposed before the result leaves the method.
				try
				{
					using (PrincipalContext context = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						// IdentityType.SamAccountName limits the match to sAMAccountName, unlike
						// the untyped lookups in ActivateUserAccount and RemoveUser.
						using (UserPrincipal user = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, userName))
						{
							return user != null;
						}
					}
				}
				catch
				{
					// Reached after any exception in the first attempt. An exception in this retry
					// is not caught.
					var dn = Credentials.DomainName.Replace(".local", "");

					using (PrincipalContext context = new PrincipalContext(ContextType.Domain, dn, Credentials.LDAPUser, Credentials.LDAPPassword))
					{
						using (UserPrincipal user = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, userName))
						{
							// Same answer as the first attempt, computed against the stripped
							// domain name.
							return user != null;
						}
					}
				}
			}
			#endregion
			#region "Other"

			/// <summary>
			/// Matches users, groups or computers that have this sAMAccountName.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Object exists")]
			[Description("Checks if object with given name exists in Active Directory")]
			[HasSideEffects(false)]
			public bool ObjectExists([ParameterDisplayName("Object name")] string objectName)
			{
				// Search errors are not caught and reach the caller.
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// No objectClass clause is used, so any object class counts, and the value is
					// escaped to match literally.
					searcher.Filter = string.Format("(&(SAMAccountName={0}))", EscapeLdapFilterValue(objectName));
					searcher.SearchScope = SearchScope.Subtree;
					// True on the first hit, whatever kind of object it is.
					return searcher.FindOne() != null;
				}
			}
			#endregion

			#region "[Details]"

			/// <summary>
			/// A password expires when pwdLastSet + maxPwdAge falls in [today, today + days].
			/// Returns an empty list when the domain has no usable maxPwdAge.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Get users with password about to expire")]
			[Description("Gets the users with password about to expire")]
			[HasSideEffects(false)]
			public List<ADUserDetail> GetUsersWithPasswordAboutToExpire([ParameterDisplayName("Days to expire"), ParameterPattern(@"{.*}$|^\d*$")] int daysToExpire)
			{
				// Returned empty at once when the domain sets no usable maximum age.
				List<ADUserDetail> retVal = new List<ADUserDetail>();

				// Reads the domain's maxPwdAge before searching. MinValue is the marker for no
				// usable limit.
				var maxPwdAge = GetMaxPwdAge();
				if (maxPwdAge == TimeSpan.MinValue)
					return retVal;

				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					// For example, with daysToExpire 14 and a 90-day maximum, pwdLastSet must fall
					// between 90 and 76 days before midnight today. A negative value puts the end
					// before the start, so nothing matches.
					searcher.Filter = GetExpirationFilter(DateTime.Today, DateTime.Today.AddDays(daysToExpire), maxPwdAge);
					// Errors from the search or from reading the details are not caught.
					using (SearchResultCollection results = searcher.FindAll())
					if (results != null)
					{
						foreach (SearchResult result in results)
						{
							// Each hit is reopened with the LDAP credentials before
							// ADUserDetail.Get reads it.
							using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								var details = ADUserDetail.Get(de);
								retVal.Add(details);
							}
						}
					}
				}
				// The list is in the order the directory returned the hits.
				return retVal;
			}

			[ApiMethod()]
			[DisplayName("Get users for group")]
			[Description("Get all Users for given Group")]
			[HasSideEffects(false)]
			public List<ADUserDetail> GetUsersForGroup([ParameterDisplayName("Group name")] string groupName)
			{
				// Filled inside the try, so an error keeps the members already added.
				var list = new List<ADUserDetail>();
				try
				{
					using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
					{
						// The group is found by its exact escaped sAMAccountName among group
						// objects.
						searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
						var result = searcher.FindOne();
						if (result != null)
						{
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{

								// Every member from the ADSI members call is read as a user, with
								// no check of its object class.
								foreach (object member in (IEnumerable)entryToGetProps.Invoke("members", null))
								{
									using (DirectoryEntry u = new DirectoryEntry(member))
									{
										// Each member is wrapped directly from its ADSI object
										// rather than reopened with the LDAP credentials.
										var tmp = ADUserDetail.Get(u);
										list.Add(tmp);
									}
								}

							}
						}
					}
				}
				catch
				{
				}

				// Errors give a partial or empty list. The result is always sorted by LoginName.
				return list.OrderBy(a => a.LoginName).ToList();
			}

			/// <summary>
			/// Lists the groups through ADSI "Groups". The search has no objectClass filter, so any
			/// object with this sAMAccountName matches.
			/// </summary>
			[ApiMethod()]
			[DisplayName("Retrieve groups for user account")]
			[Description("Get Groups where specified User exists.")]
			[HasSideEffects(false)]
			public List<ADGroupDetail> RetrieveGroupsForUserAccount([ParameterDisplayName("Username")] string userName)
			{
				// No error handling here, so search or enumeration failures reach the caller.
				List<ADGroupDetail> retVal = new List<ADGroupDetail>();


				// The escaped value is the whole filter, so it matches the exact sAMAccountName
				// only.
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")"))
				{
					SearchResult result = searcher.FindOne();
					if (result != null)
					{
						using (var user = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
						{
							// Each item from the ADSI Groups call is a native group object,
							// wrapped in a new DirectoryEntry for ADGroupDetail.Get.
							foreach (object group in (IEnumerable)user.Invoke("Groups"))
							{
								var props = ADGroupDetail.Get(new DirectoryEntry(group));
								retVal.Add(props);
							}
						}
					}
				}
				// Empty when no object matched the name.
				return retVal;
			}

			[ApiMethod()]
			[DisplayName("Get users")]
			[Description("Get Users from  Active Directory")]
			[HasSideEffects(false)]
			public List<ADUserDetail> GetUsers()
			{
				// No error handling, so failures reach the caller.
				var list = new List<ADUserDetail>();
				using (var searcher = new DirectorySearcher(SearchRoot))
				{
					// Subtree is stated explicitly and matches the searcher's default.
					searcher.SearchScope = SearchScope.Subtree;
					// Same filter that GetListOfUsersBasedOnCriteria uses when both of its inputs
					// are empty.
					searcher.Filter = "(&(objectCategory=person)(objectClass=user))";

					using (var results = searcher.FindAll())
					if (results != null)
					{
						foreach (SearchResult result in results)
						{
							// Each hit is reopened with the configured credentials and disposed
							// after its details are read.
							using (var entryToGetProps = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
							{
								var details = ADUserDetail.Get(entryToGetProps);
								list.Add(details);
							}
						}
					}
				}
				// The order is whatever the directory returned.
				return list;
			}
			#endregion

			#endregion

			#region "Private methods"

			/// <summary>
			/// Leaves out sAMAccountType 805306370 and accounts whose userAccountControl has the
			/// 65536 bit (never-expiring passwords) set. The bounds are shifted back by maxPwdAge:
			/// with 42 days, a today..today+7 window becomes pwdLastSet between today-42d and
			/// today-35d.
			/// </summary>
			private static string GetExpirationFilter(DateTime startDate, DateTime endDate, TimeSpan maxPwdAge)
			{
				// The 1.2.840.113556.1.4.803 rule is AD's bitwise-AND match, so the
				// userAccountControl clause tests a single bit rather than equality. {0} and {1}
				// receive the two file times below.
				var filter = @"(&(objectCategory=person)(objectClass=user)(!sAMAccountType=805306370)(!userAccountControl:1.2.840.113556.1.4.803:=65536)(pwdLastSet>={0})(pwdLastSet<={1}))";

				// ToFileTime turns local time into UTC 100-ns ticks since 1601, the format
				// pwdLastSet is stored in.
				long startFileTime = startDate.Subtract(maxPwdAge).ToFileTime();
				long endFileTime = endDate.Subtract(maxPwdAge).ToFileTime();

				// Both bounds are inclusive, matching the >= and <= in the filter.
				return string.Format(filter, startFileTime, endFileTime);
			}

			/// <summary>
			/// maxPwdAge is stored as negative 100-ns ticks, so it is negated, for example
			/// -36288000000000 becomes 42 days. Returns MinValue when the value is absent or equals
			/// the Int64 minimum sentinel.
			/// </summary>
			private TimeSpan GetMaxPwdAge()
			{
				// MinValue is returned unless a real maximum age is read.
				var retVal = TimeSpan.MinValue;
				using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
				{
					searcher.SearchScope = SearchScope.Base;
					// Only maxPwdAge is requested from the root object.
					searcher.PropertiesToLoad.Add("maxPwdAge");

					SearchResult result = searcher.FindOne();
					// The base-scope search reads the root object, which is where maxPwdAge lives.
					// A null result would throw here.
					if (result.Properties.Contains("maxPwdAge"))
					{
						// The attribute comes back as Int64. For example, ninety days is stored as
						// -77760000000000.
						var max = Convert.ToInt64(((Int64)result.Properties["maxPwdAge"][0]));

						// Int64.MinValue is how the domain records that passwords never expire by
						// age, so the result stays MinValue and the caller skips its search.
						if (max != TimeSpan.MinValue.Ticks)
						{
							// The check above also keeps this negation from overflowing, since
							// Int64.MinValue has no positive counterpart.
							retVal = TimeSpan.FromTicks(max * -1);
						}
					}
				}
				// The caller compares against TimeSpan.MinValue to detect the no-limit case.
				return retVal;
			}
			#endregion
		}
		#endregion
	}
}
