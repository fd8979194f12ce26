using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    /// <summary>The OpenID sign-in of the user a workflow runs for, when there is one.</summary>
    public interface ITokenSupplier
    {
        IMaybe<SharedOpenIdAuthenticationInfo> Get();
    }
}

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// What a running workflow knows about its user and environment (client, language, device, properties, roles).
    /// </summary>
    public interface IEnvironmentInformationSupplier
    {
        SharedClientType ClientType { get; }
        SharedClientSize ClientSize { get; }
        List<SharedClientType> ClientTypes { get; }
        List<SharedClientSize> ClientSizes { get; }
        string Login { get; }
        string LanguageCode { get; }
        string DeviceId { get; }
        bool IsOnline { get; }
        List<SharedCustomProperty> CustomProperties { get; }
        List<SharedCustomUserProperty> CustomUserProperties { get; }
        List<string> UserRoles { get; }
        List<SharedRoleTree> RoleTrees { get; }
        List<SharedSystemUser> SystemUsers { get; }
        List<SharedPublicUserInformation> PublicUserInformation { get; }
        IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo { get; }
    }

    /// <summary>
    /// The environment of a workflow run on a client, from its signed-in session; for an application package the
    /// package's properties and role trees (kept in the session per package) are used.
    /// </summary>
    public class FlowSessionEnvironmentInformationSupplier : IEnvironmentInformationSupplier
    {
        private readonly IFlowSession session;
        private readonly ITokenSupplier tokenSupplier;
        private readonly Guid applicationPackageId;

        public FlowSessionEnvironmentInformationSupplier(IFlowSession session, ITokenSupplier tokenSupplier, Guid applicationPackageId)
        {
            this.session = session;
            this.tokenSupplier = tokenSupplier;
            this.applicationPackageId = applicationPackageId;
        }

        private SharedSession Shared => session.Session;

        public SharedClientType ClientType => session.FlowClient.ClientContext.ClientType;
        public SharedClientSize ClientSize => session.FlowClient.ClientContext.ClientSize;
        public List<SharedClientType> ClientTypes => Enum.GetValues(typeof(SharedClientType)).Cast<SharedClientType>().ToList();
        public List<SharedClientSize> ClientSizes => Enum.GetValues(typeof(SharedClientSize)).Cast<SharedClientSize>().ToList();
        public string Login => session.Login;
        public string LanguageCode => Shared.LanguageCode ?? session.FlowClient.ClientContext.LanguageCode;
        public string DeviceId => session.FlowClient.ClientContext.DeviceId;
        public bool IsOnline => true;
        public List<SharedCustomProperty> CustomProperties => ForPackage(Shared.AllGlobalCustomProperties) ?? Shared.CustomProperties ?? new List<SharedCustomProperty>();
        public List<SharedCustomUserProperty> CustomUserProperties => ForPackage(Shared.AllUserCustomProperties) ?? Shared.CustomUserProperties ?? new List<SharedCustomUserProperty>();
        public List<string> UserRoles => session.AllUserRoles.ToList();
        public List<SharedRoleTree> RoleTrees => ForPackage(Shared.AllRoleTrees) ?? Shared.RoleTrees ?? new List<SharedRoleTree>();
        public List<SharedSystemUser> SystemUsers => Shared.SystemUsers ?? new List<SharedSystemUser>();
        public List<SharedPublicUserInformation> PublicUserInformation => Shared.PublicUserInformation ?? new List<SharedPublicUserInformation>();
        public IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo => tokenSupplier.Get();

        private List<T> ForPackage<T>(Dictionary<Guid, List<T>> perPackage)
            => applicationPackageId != Guid.Empty && perPackage != null && perPackage.TryGetValue(applicationPackageId, out var list) ? list : null;
    }
}
