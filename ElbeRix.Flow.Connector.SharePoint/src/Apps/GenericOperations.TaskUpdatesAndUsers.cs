/*
 * Exposes SharePoint task and user operations as API methods: reading and writing task fields,
 * assigning and deleting tasks, and looking up, listing and grouping site users. Methods that talk
 * to SharePoint directly open a client context from GetClientContext, queue loads or changes, send
 * them with ExecuteQuery and dispose the context at the end of the using block. Errors follow one
 * pattern: the exception is logged, rethrown when ThrowExceptions is set, and otherwise turned
 * into a failed OperationResult, with some authorization and server errors mapped to specific
 * error codes. The assignment overloads funnel into one another, so a username assignment resolves
 * an id in one context and then updates the task in a second. Login-name operations retry once
 * with the credential domain prefixed when the name has no backslash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.SharePoint.Model;
using User = ElbeRix.Flow.Connector.SharePoint.Model.User;
using Task = ElbeRix.Flow.Connector.SharePoint.Model.Task;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    /// <summary>
    ///  <p>Generic operations and to handle users and groups.</p>
    /// </summary>
    public partial class GenericOperations : SharePointConnectorBase
    {
        /// <summary>
        ///  <p>Commands used to handle taks (ie, not-strongly typed tasks).</p>
        /// </summary>
        public partial class Tasks : GenericOperations
        {
            /// <summary>
            ///  <p>Commands used to get task information.</p>
            /// </summary>
            public partial class ListTasks : GenericOperations
            {
                /// <summary>
                /// Reads one field of a list item by its internal name and returns it as text. The
                /// list and item loads are queued and sent together in a single ExecuteQuery, and
                /// the field is read only after that call, because the item's values are not filled
                /// before it. A field whose value is null makes ToString throw, which ends in the
                /// general catch.
                /// </summary>
                [ApiMethod]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [Description(
                    "Gets the value of a field of a given task.\r\nThis is an advanced operation that require deeper knowledge on how SharePoint works. The <i>Property</i> parameter is the identifier of a field, which might not be the same as is displayed in SharePoint. E.g use 'Body' as Property to update 'Description'.")]
                [DisplayName("Get task property value")]
                public OperationResult<string> GetTaskProperty([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("Property")] [Description("Name of property")] string propertyName)
                {
                    // Three handlers run in order: authorization errors, server errors carrying
                    // the one code matched in the filter, and everything else. Each handler logs
                    // before the ThrowExceptions check, so the error is recorded whether it is
                    // rethrown or returned.
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            // Spaces are replaced with the literal token before lookup, so 'Due
                            // Date' becomes 'Due__0x20__Date'. Other characters are passed
                            // unchanged.
                            propertyName = propertyName.Replace(" ", "__0x20__");

                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list);
                            var task = list.GetItemById(taskId);
                            ctx.Load(task);
                            ctx.ExecuteQuery();

                            return OperationResult<string>.SuccessfulWithResults(task[propertyName].ToString());
                        }
                    }
                    catch (System.UnauthorizedAccessException ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult<string>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        // Only the server error code in the filter is reported as
                        // ItemDoesNotExist. Any other ServerException falls through to the general
                        // handler below.
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult<string>.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        // The failed result carries null as its value, so callers must check
                        // success before using it.
                        return OperationResult<string>.FailedWithException(ex, null);
                    }
                }
            }


            /// <summary>
            /// Groups the task-writing operations. Each one either works through its own client
            /// context or forwards to the shared item helpers with fixed or converted arguments.
            /// </summary>
            [DisplayName("Update task")]
            /// <summary>
            ///  <p>Commands used to update tasks.</p>
            /// </summary>
            public class UpdateTask : GenericOperations
            {
                public UpdateTask(SharePointCredentials credentials) : base(credentials) { }

                [ApiMethod]
                [DisplayName("Update task progress")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [Description("Updates the progress of a given task.")]
                public OperationResult UpdateTaskProgress([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("New progress")] [Description("New progress in %")] decimal newProgress)
                {
                    // The decimal is turned into text with the current culture's formatting, so 75
                    // becomes "75", while 12.5 may become "12.5" or "12,5" depending on that
                    // culture. The value is forwarded without any range check.
                    return UpdateTaskProperty(listName, taskId, "PercentComplete", newProgress.ToString());
                }

                [ApiMethod]
                [Description("Sets the percent complete to 100%.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [DisplayName("Set task as finished")]
                public OperationResult SetTaskAsFinished([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId)
                {
                    // Writes the fixed text "100" to the same PercentComplete field that
                    // UpdateTaskProgress uses, which matches passing a progress of 100 there.
                    return UpdateTaskProperty(listName, taskId, "PercentComplete", "100");
                }

                /// <summary>
                /// Reads the task, works out the new assignee list in the Task model and writes it
                /// back as FieldUserValue lookups. This takes two round trips: the first
                /// ExecuteQuery fetches the item and its current assignees, and the second sends
                /// the update.
                /// </summary>
                [ApiMethod]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [Description("Assign a task to given SharePoint user (by user id).")]
                [DisplayName("Assign task to user (by user id)")]
                public OperationResult AssignUserToTask([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("User ID")] [Description("ID of user")] int userId, [ParameterDisplayName("Remove other assignees")] [Description("Specfies whether to remove other assignees. Default true")] bool removeOtherAssignees = true)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list);
                            var item = list.GetItemById(taskId);
                            ctx.Load(item);
                            ctx.ExecuteQuery();

                            var task = new Task(item);
                            // With removeOtherAssignees set, the list is replaced: existing
                            // assignees 5 and 7 plus userId 9 give just 9. Otherwise 9 is appended
                            // to give 5, 7, 9. Union drops the new entry only when an existing
                            // UserLookup counts as equal under that type's equality.
                            if (removeOtherAssignees)
                            {
                                task.AssignedTo = new UserLookup[] { new UserLookup() { UserID = userId } };
                            }
                            else
                            {
                                task.AssignedTo = task.AssignedTo.Union(new UserLookup[] { new UserLookup() { UserID = userId } }).ToArray();
                            }

                            // Only UserID is carried into the written value. Each entry becomes a
                            // FieldUserValue with that LookupId, and the whole field is replaced
                            // by this array.
                            item["AssignedTo"] = task.AssignedTo.Select(u => new FieldUserValue() { LookupId = u.UserID }).ToArray();
                            // Update only queues the change. Nothing is saved until the following
                            // ExecuteQuery succeeds.
                            item.Update();
                            ctx.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (System.UnauthorizedAccessException ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }

                /// <summary>
                /// Resolves the login name to a site user id with EnsureUser, then hands off to the
                /// id overload. That overload opens a second context while this one is still open
                /// and handles its own errors. When ThrowExceptions is off, its failed result is
                /// returned as is, and only failures of EnsureUser reach the handlers here. When
                /// ThrowExceptions is on, an error inside the id overload is logged there and again
                /// here before it propagates.
                /// </summary>
                [ApiMethod]
                [DisplayName("Assign task to user (by username)")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [Description("Assign a task to given SharePoint user (by username).")]
                public OperationResult AssignUserToTask([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("Username")] [Description("Username of user to assign task to")] string username, [ParameterDisplayName("Remove other assignees")] [Description("Specfies whether to remove other assignees. Default true")] bool removeOtherAssignees = true)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            var user = ctx.Web.EnsureUser(username);
                            ctx.ExecuteQuery();

                            return AssignUserToTask(listName, taskId, user.Id, removeOtherAssignees);
                        }
                    }
                    catch (System.UnauthorizedAccessException ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }

                [ApiMethod]
                [DisplayName("Assign task to current user")]
                [HasSideEffects(true)]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [Description("Assign a task to the SharePoint user currently connected to SharePoint.")]
                public OperationResult AssignUserToTask([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("Remove other assignees")] [Description("Specfies whether to remove other assignees. Default true")] bool removeOtherAssignees = true)
                {
                    // Forwards the same list, task and removal flag, with Credentials.User as the
                    // third argument. Which four-argument overload runs depends on that property's
                    // type.
                    return AssignUserToTask(listName, taskId, Credentials.User, removeOtherAssignees);
                }

                [ApiMethod]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [Description("Updates a field of a given task.\r\nThis is an advanced operation that requires deeper knowledge on how SharePoint works. The <i>Property</i> parameter is the identifier of a field, which might not be the same as is displayed in SharePoint. E.g use 'Body' as Property to update 'Description'.")]
                [DisplayName("Update task property")]
                public OperationResult UpdateTaskProperty([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId, [ParameterDisplayName("Property")] [Description("Name of property")] string propertyName, [ParameterDisplayName("Value")] [Description("New value of property")] string propertyValue)
                {
                    // Forwards the arguments unchanged to the shared item helper. Unlike
                    // GetTaskProperty, no space replacement happens here, so propertyName must
                    // already be the field's internal name.
                    return UpdateItemPropertyInternal(listName, taskId, propertyName, propertyValue);
                }

                [ApiMethod]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                [DisplayName("Delete task")]
                [Description("Deletes task with given ID.")]
                public OperationResult DeleteTask([ParameterDisplayName("Task app name")] [Description("Name of Task app in SharePoint (not id)")] string listName, [ParameterDisplayName("Task ID")] [Description("ID of task")] int taskId)
                {
                    // Deletes by list title and item id through the shared item helper. No
                    // task-specific check is made first.
                    return DeleteItemInternal(listName, taskId);
                }
            }
        }

        /// <summary>
        ///  <p>Commands used to handle SharePoint users and groups.</p>
        /// </summary>
        public partial class UserInformation : GenericOperations
        {

            public UserInformation(SharePointCredentials credentials) : base(credentials) { }


            /// <summary>
            /// Uses EnsureUser to resolve the login name against the site, loads the returned user
            /// and wraps it in the User model. On any failure, the method retries once with the
            /// domain from Credentials prefixed: 'alice' becomes the domain, a backslash and
            /// 'alice'.
            /// </summary>
            [Description("Get information about a SharePoint user.")]
            [DisplayName("Get user by Login name")]
            [CanFailWith(1000, "Unspecified error.")]
            [HasSideEffects(false)]
            [ApiMethod]
            public OperationResult<User> GetUserByLoginName([ParameterDisplayName("Login name")] [Description("Login name of user, not id")] string loginName)
            {
                try
                {
                    using (var ctx = GetClientContext())
                    {
                        var user = ctx.Web.EnsureUser(loginName);
                        ctx.Load(user);
                        ctx.ExecuteQuery();

                        return OperationResult<User>.SuccessfulWithResults(new User(user));
                    }
                }
                catch (Exception ex)
                {
                    // if no domain is specified in loginName, then try adding the domain from the users credential
                    if (!loginName.Contains("\\"))
                    {
                        // On this path the first exception is neither logged nor rethrown, and
                        // only the retry's outcome is reported. Recursion stops after one level
                        // because the new name always contains a backslash, even when
                        // Credentials.Domain is null or empty.
                        return GetUserByLoginName(Credentials.Domain + "\\" + loginName);
                    }

                    LogException(ex);
                    if (ThrowExceptions) throw;
                    return OperationResult<User>.FailedWithException(ex, null);
                }
            }

            [Description("Get information about a SharePoint user.")]
            [DisplayName("Get user by ID")]
            [CanFailWith(1000, "Unspecified error.")]
            [HasSideEffects(false)]
            [ApiMethod]
            public OperationResult<User> GetUserByID([ParameterDisplayName("User ID")] [Description("ID of user")] int userId)
            {
                // A single load and ExecuteQuery fetch the user. Any error, including one raised
                // by ExecuteQuery for the id, returns a failed result whose value is null and
                // which has no specific error code.
                try
                {
                    using (var ctx = GetClientContext())
                    {
                        var user = ctx.Web.GetUserById(userId);
                        ctx.Load(user);
                        ctx.ExecuteQuery();

                        return OperationResult<User>.SuccessfulWithResults(new User(user));
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    if (ThrowExceptions) throw;
                    return OperationResult<User>.FailedWithException(ex, null);
                }
            }

            [DisplayName("List users")]
            [Description("Get list of all users at site.")]
            [CanFailWith(1000, "Unspecified error.")]
            [HasSideEffects(false)]
            [ApiMethod]
            public OperationResult<User[]> GetUsers()
            {
                // Builds the user list from site group membership. One query loads every site
                // group with its Users collection included, and the groups are then flattened. A
                // user in two groups is added twice, and a user in no site group is not returned.
                // On failure the result carries an empty array rather than null.
                try
                {
                    List<User> retVal = new List<User>();
                    using (var ctx = GetClientContext())
                    {
                        var groups = ctx.LoadQuery(ctx.Web.SiteGroups.Include(grp => grp.Users));
                        ctx.ExecuteQuery();
                        foreach (var group in groups)
                        {
                            foreach (var user in group.Users)
                            {
                                retVal.Add(new User(user));
                            }
                        }
                        return OperationResult<User[]>.SuccessfulWithResults(retVal.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    if (ThrowExceptions) throw;
                    return OperationResult<User[]>.FailedWithException(ex, new User[0]);
                }
            }

            public partial class GroupOperations : GenericOperations
            {
                public GroupOperations(SharePointCredentials credentials) : base(credentials) { }

                [DisplayName("List users by group id")]
                [Description("List all users assigned to a group.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(false)]
                [ApiMethod]
                public OperationResult<User[]> GetUsersInGroup([ParameterDisplayName("Group id")] [Description("Id of group")] int groupId)
                {
                    // A groupId of 0 returns the members of every site group, exactly as GetUsers
                    // does, duplicates included. Any other id loads only that group's Users
                    // collection. For example, 0 with two groups holding 3 and 2 members yields 5
                    // entries.
                    try
                    {
                        var retVal = new List<User>();
                        using (var ctx = GetClientContext())
                        {
                            if (groupId == 0)
                            {
                                var groups = ctx.LoadQuery(ctx.Web.SiteGroups.Include(grp => grp.Users));
                                ctx.ExecuteQuery();
                               foreach (var group in groups)
                                {

                                    foreach (var user in group.Users)
                                    {
                                        retVal.Add(new User(user));
                                    }
                                }
                            }
                            else
                            {
                                // GetById only builds the request, so a nonexistent group id fails
                                // at ExecuteQuery and is reported as an unspecified failure with
                                // an empty array.
                                var usrs = ctx.Web.SiteGroups.GetById(groupId).Users;
                                ctx.Load(usrs);
                                ctx.ExecuteQuery();
                                foreach (var user in usrs)
                                {
                                    retVal.Add(new User(user));
                                }
                            }
                        }
                        return OperationResult<User[]>.SuccessfulWithResults(retVal.ToArray());
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult<User[]>.FailedWithException(ex, new User[0]);
                    }
                }

                [DisplayName("Assign user to group")]
                [Description("Assigns a user to a group")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(true)]
                [ApiMethod]
                public OperationResult AssignUserToGroup([ParameterDisplayName("Group id")] [Description("Id of group")] int groupId, [ParameterDisplayName("Login name")] [Description("Login name of user, not id")] string loginName)
                {
                    // The group lookup, the user resolution and the AddUser call are queued first,
                    // and nothing reaches SharePoint until the single ExecuteQuery sends them
                    // together.
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            var grp = ctx.Web.SiteGroups.GetById(groupId);
                            var user = ctx.Web.EnsureUser(loginName);
                            ctx.Load(user);
                            ctx.Load(grp);
                            grp.Users.AddUser(user);
                            ctx.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (Exception ex)
                    {
                        // if no domain is specified in loginName, then try adding the domain from the users credential
                        if (!loginName.Contains("\\"))
                        {
                            // As in GetUserByLoginName, the first exception is dropped and the
                            // call is repeated once with the domain prefix. This also happens when
                            // the failure came from the group id rather than the login name, so a
                            // bad group id is tried twice before the error is logged and reported.
                            return AssignUserToGroup(groupId, Credentials.Domain + "\\" + loginName);
                        }

                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }

            }
        }
    }
}
