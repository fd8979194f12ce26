/*
 * Presents a SharePoint client group's membership settings and identity as read-only properties,
 * each forwarding to the wrapped group. Unlike SPGroup, it has no IsHiddenInUI property and no way
 * to hand the underlying client object back.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public class Group
    {
        public bool AllowMembersEditMembership { get { return group.AllowMembersEditMembership; } }
        public bool AllowRequestToJoinLeave { get { return group.AllowRequestToJoinLeave; } }
        public bool AutoAcceptRequestToJoinLeave { get { return group.AutoAcceptRequestToJoinLeave; } }
        public bool CanCurrentUserEditMembership { get { return group.CanCurrentUserEditMembership; } }
        public bool CanCurrentUserManageGroup { get { return group.CanCurrentUserManageGroup; } }
        public bool CanCurrentUserViewMembership { get { return group.CanCurrentUserViewMembership; } }
        public bool OnlyAllowMembersViewMembership { get { return group.OnlyAllowMembersViewMembership; } }
        public string RequestToJoinLeaveEmailSetting { get { return group.RequestToJoinLeaveEmailSetting; } }

        public int Id { get { return group.Id; } }
        public string LoginName { get { return group.LoginName; } }
        public string Title { get { return group.Title; } }

        public string Description { get { return group.Description; } }
        public string OwnerTitle { get { return group.OwnerTitle; } }

        /// <summary>
        /// Assigned only by the constructor and never changed afterwards, so every getter reads the
        /// same client group.
        /// </summary>
        private MSSPClient.Group group;

        /// <summary>
        /// Internal, so only code in this assembly can wrap a client group. A null item is stored
        /// as is, and the first property read then throws a NullReferenceException.
        /// </summary>
        internal Group(MSSPClient.Group item)
        {
            this.group = item;
        }
    }
}
