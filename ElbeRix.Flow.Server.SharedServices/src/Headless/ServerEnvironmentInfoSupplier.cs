/*
 * Supplies environment data to a headless workflow run on the server. Client type and size, login,
 * language and device come from the execution context. Custom properties, roles, role trees,
 * system users and public user information come from the admin and user services. Each
 * service-backed list is fetched on first access through Lazy and then cached for the life of this
 * object, so a run that never reads a list makes no call for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
    internal class ServerEnvironmentInfoSupplier : IEnvironmentInformationSupplier
    {

        #region Fields

        private readonly HeadlessWorkflowExecutionContext _context;

        private readonly Lazy<List<SharedCustomProperty>> _lazyCustomProperties;
        private readonly Lazy<List<SharedCustomUserProperty>> _lazyCustomUserProperties;
        private readonly Lazy<List<string>> _lazyUserRoles;
        private readonly Lazy<List<SharedRoleTree>> _lazyRoleTrees;
        private readonly Lazy<List<SharedSystemUser>> _lazySystemUsers;
        private readonly Lazy<List<SharedPublicUserInformation>> _lazyPublicUserInformation;

        #endregion

        #region Public members

        /// <summary>
        /// The default Lazy mode is thread-safe and caches an exception thrown by the factory, so a
        /// failed fetch is rethrown on every later read and not retried. The login used for
        /// user-specific lists is read from the context at first access, not here.
        /// </summary>
        public ServerEnvironmentInfoSupplier(HeadlessWorkflowExecutionContext context, IBasicAdminService basicAdminService, IUserService userService)
        {
            _context = context;
            _lazyCustomProperties = new Lazy<List<SharedCustomProperty>>(() => basicAdminService.GetCustomProperties().ToList());
            _lazyCustomUserProperties = new Lazy<List<SharedCustomUserProperty>>(() => basicAdminService.GetCustomUserProperties(_context.UserIdentity.Login).ToList());
            _lazyUserRoles = new Lazy<List<string>>(() => userService.GetAllRoles(new ServerUser(_context.UserIdentity.Login)).ToList());
            _lazyRoleTrees = new Lazy<List<SharedRoleTree>>(() => basicAdminService.GetAllRoleTrees().ToList());
            _lazySystemUsers = new Lazy<List<SharedSystemUser>>(() => basicAdminService.GetSystemUsers(_context.UserIdentity.Login));
            _lazyPublicUserInformation = new Lazy<List<SharedPublicUserInformation>>(() => basicAdminService.GetPublicUserInformation().ToList());
        }

        /// <summary>
        /// Converts the context's client type through RuntimeSession on every read.
        /// </summary>
        public SharedClientType ClientType { get { return RuntimeSession.ToSharedClientType(_context.ClientType); } }

        public SharedClientSize ClientSize { get { return RuntimeSession.ToSharedClientSize(_context.ClientSize); } }

        /// <summary>
        /// Builds a new list of every enum value on each read.
        /// </summary>
        public List<SharedClientType> ClientTypes { get { return System.Enum.GetValues(typeof(SharedClientType)).Cast<SharedClientType>().ToList(); } }

        public List<SharedClientSize> ClientSizes { get { return System.Enum.GetValues(typeof(SharedClientSize)).Cast<SharedClientSize>().ToList(); } }

        public string Login { get { return _context.UserIdentity.Login; } }

        public string LanguageCode { get { return _context.LanguageCode; } }

        public string DeviceId { get { return _context.DeviceId; } }

        public bool IsOnline { get { return true; } }

        public List<SharedCustomProperty> CustomProperties { get { return _lazyCustomProperties.Value; } }

        public List<SharedCustomUserProperty> CustomUserProperties { get { return _lazyCustomUserProperties.Value; } }

        public List<string> UserRoles { get { return _lazyUserRoles.Value; } }

        public List<SharedRoleTree> RoleTrees { get { return _lazyRoleTrees.Value; } }

        public List<SharedSystemUser> SystemUsers { get { return _lazySystemUsers.Value; } }

        public List<SharedPublicUserInformation> PublicUserInformation { get { return _lazyPublicUserInformation.Value; } }

        /// <summary>
        /// Evaluated on each read: Yes with the context's access token when the token is non-empty,
        /// otherwise No.
        /// </summary>
        public IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo { get { return OpenIdAuthInfo();} }

        #endregion

        #region Private Members

        private IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthInfo()
        {
            if (!string.IsNullOrEmpty(_context.AccessToken))
            {
                return Actually.Yes(new SharedOpenIdAuthenticationInfo {AccessToken = _context.AccessToken});
            }
            return Actually.No<SharedOpenIdAuthenticationInfo>();
        }

        #endregion

    }
}
