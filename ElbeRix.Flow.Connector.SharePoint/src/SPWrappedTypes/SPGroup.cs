/*
 * Wraps a SharePoint client group for read access, forwarding each property to the wrapped object
 * on every read. GetImplementation returns that object so it can be passed back into client calls.
 * SPUser.Groups builds one of these for each group of a user.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPGroup : IProvidesImplementation<MSSPClient.Group>
    {
        public bool AllowMembersEditMembership { get { return group.AllowMembersEditMembership; } }
        public bool AllowRequestToJoinLeave { get { return group.AllowRequestToJoinLeave; } }
        public bool AutoAcceptRequestToJoinLeave { get { return group.AutoAcceptRequestToJoinLeave; } }
        public bool CanCurrentUserEditMembership { get { return group.CanCurrentUserEditMembership; } }
        public bool CanCurrentUserManageGroup { get { return group.CanCurrentUserManageGroup; } }
        public bool CanCurrentUserViewMembership { get { return group.CanCurrentUserViewMembership; } }
        public bool OnlyAllowMembersViewMembership { get { return group.OnlyAllowMembersViewMembership; } }
        public string RequestToJoinLeaveEmailSetting { get { return group.RequestToJoinLeaveEmailSetting; } }

        /// <summary>
        /// Present here but not on the Model Group class, so callers needing it must use this
        /// wrapper.
        /// </summary>
        public bool IsHiddenInUI { get { return group.IsHiddenInUI; } }
        public int Id { get { return group.Id; } }
        public string LoginName { get { return group.LoginName; } }
        public string Title { get { return group.Title; } }

        public string Description { get { return group.Description; } }
        public string OwnerTitle { get { return group.OwnerTitle; } }

        /// <summary>
        /// Set only in the constructor, so every getter and GetImplementation use the same client
        /// group.
        /// </summary>
        private MSSPClient.Group group;

        /// <summary>
        /// Internal, so outside this assembly SPGroup instances come only from code such as
        /// SPUser.Groups.
        /// </summary>
        internal SPGroup(MSSPClient.Group item)
        {
            this.group = item;
        }

        /// <summary>
        /// Returns the wrapped instance itself, not a copy. Anything done through it acts on the
        /// same client group behind this wrapper.
        /// </summary>
        public MSSPClient.Group GetImplementation()
        {
            return this.group;
        }
    }
}
