/*
 * Removes a user, given by login name rather than id, from a SharePoint site group through the
 * client object model. It queues loads of the group by id and of the user through EnsureUser,
 * resolves both in one round trip, then queues the removal and sends it in a second. On any
 * failure, a login name without a backslash is retried once with the credentials' domain in front.
 * Otherwise the error is logged, and then either rethrown or returned as a failed result,
 * depending on ThrowExceptions.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    public partial class GenericOperations
    {

        #region Users

        [DisplayName("User operations")]
        [TreeIcon("icon-users")]
        public partial class UserInformation : GenericOperations
        {

            #region GroupOperations

            [DisplayName("Group operations")]
            [TreeIcon("icon-groups")]
            public partial class GroupOperations : GenericOperations
            {

                /// <param name="groupId">Id of group</param>
                /// <param name="loginName">User name of user to detach, not ID of user</param>
                [Description("Detaches the user from the group")]
                [DisplayName("Detach user from group"), CanFailWith(1000, "Unspecified error."), HasSideEffects]
                [ApiMethod]
                public OperationResult DetachUserFromGroup([ParameterDisplayName("Group id"), Description("Id of group")] Int32 groupId,
                    [ParameterDisplayName("Login name"), Description("Login name of user, not id")] string loginName)
                {
                    try
                    {
                        using (var clientContext = GetClientContext())
                        {

                            // Load group
                            var group = clientContext.Web.SiteGroups.GetById(groupId);
                            clientContext.Load(group);

                            // Load user
                            var userToDelete = clientContext.Web.EnsureUser(loginName);
                            clientContext.Load(userToDelete);

                            // First round trip. An unknown group id or a login that cannot be
                            // resolved throws here and lands in the catch block.
                            clientContext.ExecuteQuery();

                            // Remove only queues the change; nothing reaches the server until the
                            // next ExecuteQuery.
                            group.Users.Remove(userToDelete);
                            clientContext.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (Exception err)
                    {
                        // if login name exists without domain, try again with domain
                        if (loginName != null && !loginName.Contains(@"\"))
                        {
                            // The rebuilt name always contains a backslash, so this retry cannot
                            // recurse again. The first exception is not logged, and the retry's
                            // own result or exception is what the caller gets.
                            return DetachUserFromGroup(groupId, string.Format(@"{0}\{1}", Credentials.Domain, loginName));

                        }

                        LogException(err);
                        if (ThrowExceptions)
                        {
                            // A bare throw keeps the original stack trace.
                            throw;
                        }

                        return OperationResult.FailedWithException(err);
                    }

                }


                
            }

            #endregion

        }

        #endregion

    }
}
