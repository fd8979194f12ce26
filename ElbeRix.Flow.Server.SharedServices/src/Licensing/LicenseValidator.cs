/*
 * Decides whether the server's license allows a client type or a user change, and measures the
 * current license usage. Usage is built from active user profiles, menus, role trees and task
 * counts into a CertificateUsageState, which is either checked against the certificate or compared
 * with the license's usage rights. All user-change checks return early unless the rights set
 * HardStopUserLimit. When a directory sync would break user limits, the file works out which
 * logins to deactivate. One active Machine user with Admin access is left out of the machine and
 * admin counts, and the matching limits are raised by one instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Flow.Server.Scripting;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.Util;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class LicenseValidator : ILicenseValidator
    {
        private readonly IServerLicense _serverLicense;
        private readonly IUserSource _userSource;
        private readonly ITaskCounterSource _taskCounterSource;
        private readonly IRoleTreeService _roleTreeService;
        private readonly IWorkflowService _workflowService;
        private readonly IServerLicenseService _serverLicenseService;
        /// <summary>
        /// Reported as ServerAddress in every usage state this class builds.
        /// </summary>
        private readonly string _flowServerPath;

        public LicenseValidator(IUserSource userSource, ITaskCounterSource taskCounterSource, IRoleTreeService roleTreeService,
            IWorkflowService workflowService, IServerLicenseService serverLicenseService,
            string physicalServerAddress, IServerLicense serverLicense)
        {
            _userSource = userSource;
            _taskCounterSource = taskCounterSource;
            _workflowService = workflowService;
            _serverLicenseService = serverLicenseService;
            _flowServerPath = physicalServerAddress;
            _roleTreeService = roleTreeService;
            _serverLicense = serverLicense;
        }

        /// <summary>
        /// Checks the current month's usage against the license certificate and returns the
        /// violations found.
        /// </summary>
        public List<LicenseViolationReason> FindLicenseViolations()
        {
            var licenseCertificateFile = _serverLicense.GetLicenseCertificate();

            var usage = new LicenseUsage<FlowServerUsageRights>
            {
                LicenseCertificate = licenseCertificateFile,
                CertificateUsageState = GetCurrentCertificateUsageState()
            };

            return new LicenseUsageValidator().ValidateFlowServerLicenseUsage(usage);
        }

        /// <summary>
        /// Returns an error message when the license does not allow the given client type, or null
        /// when it does. A null rights object fails each of the six listed client types, because
        /// the null-conditional gives null and null != true. Any other client type passes
        /// unchecked.
        /// </summary>
        public string ValidateLicense(SharedClientType clientType,
            FlowServerUsageRights flowServerUsageRightsOrNull)
        {
            if (clientType == SharedClientType.Android)
            {
                if (flowServerUsageRightsOrNull?.AllowAndroidClient != true)
                {
                    return "The license for this installation does not allow usage of the Android client.";
                }
            }

            if (clientType == SharedClientType.Ios)
            {
                if (flowServerUsageRightsOrNull?.AllowIosClient != true)
                {
                    return "The license for this installation does not allow usage of the iOS client.";
                }
            }

            if (clientType == SharedClientType.Web)
            {
                if (flowServerUsageRightsOrNull?.AllowWebClient != true)
                {
                    return "The license for this installation does not allow usage of the Web client.";
                }
            }

            if (clientType == SharedClientType.WinCE)
            {
                if (flowServerUsageRightsOrNull?.AllowWindowsCeClient != true)
                {
                    return "The license for this installation does not allow usage of the Windows CE client.";
                }
            }

            if (clientType == SharedClientType.Portal)
            {
                if (flowServerUsageRightsOrNull?.AllowPortal != true)
                {
                    return "The license for this installation does not allow usage of the Portal client.";
                }
            }

            if (clientType == SharedClientType.UniversalWindows)
            {
                if (flowServerUsageRightsOrNull?.AllowUniversalWindowsClient != true)
                {
                    return "The license for this installation does not allow usage of the Universal Windows client.";
                }
            }

            return null;
        }

        /// <summary>
        /// Uses local time, so month boundaries follow the server's clock.
        /// </summary>
        private static DateTime FirstDayOfCurrentMonth
        {
            get
            {
                var now = DateTime.Now;
                return new DateTime(now.Year, now.Month, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// For example, if now is 15 March, AddMonths(-1) gives 15 February, and the result is the
        /// last day of February at 23:59:59. In January this rolls back to 31 December of the year
        /// before.
        /// </summary>
        private static DateTime LastDayOfPreviousMonth
        {
            get
            {
                var nowMinusOneMonth = DateTime.Now.AddMonths(-1);
                return new DateTime(nowMinusOneMonth.Year, nowMinusOneMonth.Month, DateTime.DaysInMonth(nowMinusOneMonth.Year, nowMinusOneMonth.Month), 23, 59, 59);
            }
        }

        private static DateTime FirstDayOfPreviousMonth
        {
            get
            {
                var nowMinusOneMonth = DateTime.Now.AddMonths(-1);
                return new DateTime(nowMinusOneMonth.Year, nowMinusOneMonth.Month, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Counts tasks from the start of the current month up to now.
        /// </summary>
        public CertificateUsageState<FlowServerUsageRights> GetCurrentCertificateUsageState()
        {
            return GetCertificateUsageState(FirstDayOfCurrentMonth, DateTime.Now, false);
        }

        /// <summary>
        /// The end bound is 23:59:59 on the last day of the month, which is passed in the
        /// exclusiveEndDate position.
        /// </summary>
        public CertificateUsageState<FlowServerUsageRights> GetPreviousMonthCertificateUsageState()
        {
            return GetCertificateUsageState(FirstDayOfPreviousMonth, LastDayOfPreviousMonth, false);
        }

        /// <summary>
        /// Loads the stored user profiles and hands them to the overload that does the counting.
        /// </summary>
        private CertificateUsageState<FlowServerUsageRights> GetCertificateUsageState(DateTime inclusiveStartDate,
            DateTime exclusiveEndDate,
            bool adjustUsageForMachineAdmin)
        {
            var userProfiles = _userSource.GetUserProfiles();
            return GetCertificateUsageState(inclusiveStartDate, exclusiveEndDate, adjustUsageForMachineAdmin, userProfiles);
        }

        /// <summary>
        /// Only active users count. The flag lets a caller add the one-user machine-admin
        /// adjustment for a user who is not yet active or not yet saved as a machine admin.
        /// </summary>
        private CertificateUsageState<FlowServerUsageRights> GetCertificateUsageState(DateTime inclusiveStartDate,
            DateTime exclusiveEndDate,
            bool adjustUsageForMachineAdmin,
            IReadOnlyList<ServerUser> userProfiles)
        {
            // Workflow users and App/Full users are split off here because their usage is measured
            // through menu access rather than a plain headcount.
            var activeUsers = userProfiles.Where(u => u.Active).ToList();
            var workflowUsers = activeUsers.Where(u => u.Type == SharedUserType.Workflow).ToList();
            var appAndFullUsers = activeUsers
                .Where(u =>
                    u.Type == SharedUserType.App ||
                    u.Type == SharedUserType.Full)
                .Select(x => x.ToSharedUserProfile())
                .ToList();
            var menus = _workflowService.GetAllMenus();
            var roleTrees = _roleTreeService.GetAllRoleTrees();

            // True when any active Machine user has Admin access, or when the caller asked for the
            // adjustment. Exactly one user is then subtracted from both the machine and admin
            // counts, however many machine admins exist.
            var isFullMachineAdmin = activeUsers
                                         .Any(u => u.Type == SharedUserType.Machine &&
                                                   u.AccessLevel == SharedAccessLevel.Admin) ||
                                     adjustUsageForMachineAdmin;

            return new CertificateUsageState<FlowServerUsageRights>
            {
                MachineName = MachineInfo.MachineName,
                DomainName = MachineInfo.DomainName,
                MotherBoardId = MachineInfo.MotherBoardId,
                AzureId = MachineInfo.AzureId,
                StateMeasureDate = DateTime.Now,
                ServerAddress = _flowServerPath,
                NumberOfTasksPerPeriod = _taskCounterSource.CountTasks(inclusiveStartDate, exclusiveEndDate),
                UsageState =
                {
                    NumberOfFullUsers = activeUsers.Count(u => u.Type == SharedUserType.Full),
                    NumberOfMachineUsers = activeUsers.Count(u => u.Type == SharedUserType.Machine) - (isFullMachineAdmin ? 1 : 0),
                    NumberOfPortalUsers = activeUsers.Count(u => u.Type == SharedUserType.Portal),
                    NumberOfTransactionUsers = activeUsers.Count(u => u.Type == SharedUserType.Transaction),
                    NumberOfLimitedUserWorkflowGrants = CountWorkflowUsersLicenses(workflowUsers, menus, roleTrees),
                    NumberOfDesignerUsers = activeUsers.Count(u => u.AccessLevel == SharedAccessLevel.Designer),
                    NumberOfAdministratorUsers = activeUsers.Count(u => u.AccessLevel == SharedAccessLevel.Admin) - (isFullMachineAdmin ? 1 : 0),
                    LicenseAppsInfos = GetLicenseAppInfos(appAndFullUsers, menus, roleTrees)
                }
            };
        }

        /// <summary>
        /// Returns an empty list when there are no App or Full users, or when the license service
        /// reports no licensed app ids. For each licensed app, every user adds 1 if any root menu
        /// item they can reach belongs to that app, and 0 otherwise. The Distinct on the single
        /// matching app id caps each user at 1. For example, three users with access give
        /// NumberOfAppUsers = 3, whatever number of menu items each can reach.
        /// </summary>
        public virtual List<LicenseAppInfo> GetLicenseAppInfos(IEnumerable<SharedUserProfile> appAndFullUsers,
            IEnumerable<SharedFlowMenuConfiguration> menus,
            IEnumerable<SharedRoleTree> roleTrees)
        {
            var result = new List<LicenseAppInfo>();
            if (appAndFullUsers == null || !appAndFullUsers.Any())
            {
                return result;
            }

            IEnumerable<Guid> licensedAppsIds = _serverLicenseService.GetLicensedAppsIds();
            IEnumerable<ServerApplicationPackage> licensedApps = Enumerable.Empty<ServerApplicationPackage>();
            if (licensedAppsIds != null)
            {
                licensedApps = _serverLicenseService.GetLicensedApplications(licensedAppsIds);
            }

            foreach (var app in licensedApps)
            {
                var numberOfAppUsers = appAndFullUsers.Sum(user => _workflowService.GetMenusByUserRoles(user.Login, menus)
                    .SelectMany(menu => menu.RootItems)
                    .Where(menuItem => menuItem.WorkflowHeaderOrNull != null
                                       && menuItem.WorkflowHeaderOrNull.ApplicationPackageID == app.Identifier)
                    .Select(menuItem => menuItem.WorkflowHeaderOrNull.ApplicationPackageID)
                    .Distinct()
                    .Count());

                result.Add(new LicenseAppInfo
                {
                    AppId = app.Identifier,
                    AppName = app.Name,
                    NumberOfAppUsers = numberOfAppUsers
                });
            }

            return result;
        }

        /// <summary>
        /// Adds up, over each workflow user, the number of distinct workflow identities reachable
        /// through that user's menus. A workflow shared by two users counts once for each. For
        /// example, user A reaching X and Y and user B reaching Y gives 3.
        /// </summary>
        private int CountWorkflowUsersLicenses(IEnumerable<ServerUser> workflowUsers,
            IEnumerable<SharedFlowMenuConfiguration> menus,
            IEnumerable<SharedRoleTree> roleTrees)
        {
            return workflowUsers
                .Sum(u => _workflowService.GetMenuList(u.Login, menus, roleTrees)
                .SelectMany(m => m.AllWorkflowIdentities()).Distinct().Count());
        }

        /// <summary>
        /// Only acts under a hard-stop license. It measures current-month usage, applying the
        /// machine-admin adjustment when the new profile is a Machine Admin, and runs the profile
        /// validator on the new and old profile.
        /// </summary>
        public void ValidateUserChanges(SharedUserProfile newUser, ServerUser oldUserOrNull)
        {
            var serverUsageRights = _serverLicense.ServerUsageRights;

            if (!serverUsageRights.HardStopUserLimit)
            {
                return;
            }

            var usageState = GetCertificateUsageState(
                FirstDayOfCurrentMonth, DateTime.Now,
                newUser.Type == SharedUserType.Machine && newUser.AccessLevel == SharedAccessLevel.Admin)
                .UsageState;

            var validator = new UserProfileLicenseValidator(serverUsageRights,
                usageState);

            validator.ViolatesLicense(newUser, oldUserOrNull);
        }

        /// <summary>
        /// Turning a user off is always allowed, because it can only lower usage. Turning one on
        /// needs room for both its access level and its user type in usage measured from the
        /// supplied currentUsers list, not from the stored profiles.
        /// </summary>
        public bool IsUserActivationChangeValid(ServerUser user, bool newValue, IReadOnlyList<ServerUser> currentUsers)
        {
            if (!newValue)
            {
                return true;
            }

            var serverUsageRights = _serverLicense.ServerUsageRights;

            if (!serverUsageRights.HardStopUserLimit)
            {
                return true;
            }

            // The adjustment flag is set when this user is a Machine Admin, so activating it
            // applies the one-user discount.
            var usageState = GetCertificateUsageState(
                FirstDayOfCurrentMonth, DateTime.Now,
                user.Type == SharedUserType.Machine && user.AccessLevel == SharedAccessLevel.Admin, currentUsers)
                .UsageState;

            var checker = new UsageRightsGateChecker(serverUsageRights, usageState);

            return checker.CanAddAccessLevel(user.AccessLevel) && checker.CanAddUserType(user.Type);
        }

        /// <summary>
        /// An inactive user does not count toward usage, so any type change is allowed. For an
        /// active user, only the new type is checked. The discount applies when the new type is
        /// Machine and the user is an Admin.
        /// </summary>
        public bool IsUserTypeChangeValid(ServerUser user, SharedUserType newType, IReadOnlyList<ServerUser> currentUsers)
        {
            if (!user.Active)
            {
                return true;
            }

            var serverUsageRights = _serverLicense.ServerUsageRights;

            if (!serverUsageRights.HardStopUserLimit)
            {
                return true;
            }

            var usageState = GetCertificateUsageState(
                FirstDayOfCurrentMonth,
                DateTime.Now,
                newType == SharedUserType.Machine && user.AccessLevel == SharedAccessLevel.Admin,
                currentUsers)
                .UsageState;

            var checker = new UsageRightsGateChecker(serverUsageRights, usageState);

            return checker.CanAddUserType(newType);
        }

        /// <summary>
        /// Mirrors the type check. The discount applies when a Machine user moves to Admin, and
        /// only the new access level is checked.
        /// </summary>
        public bool IsUserAccessLevelChangeValid(ServerUser user, SharedAccessLevel newAccessLevel, IReadOnlyList<ServerUser> currentUsers)
        {
            if (!user.Active)
            {
                return true;
            }

            var serverUsageRights = _serverLicense.ServerUsageRights;

            if (!serverUsageRights.HardStopUserLimit)
            {
                return true;
            }

            var usageState = GetCertificateUsageState(
                FirstDayOfCurrentMonth,
                DateTime.Now,
                user.Type == SharedUserType.Machine && newAccessLevel == SharedAccessLevel.Admin,
                currentUsers)
                .UsageState;

            var checker = new UsageRightsGateChecker(serverUsageRights, usageState);

            return checker.CanAddAccessLevel(newAccessLevel);
        }

        /// <summary>
        /// Works out which logins must end up inactive after a directory sync so usage stays within
        /// the hard-stop limits. Categories are handled in a fixed order: Full, Machine, Portal,
        /// Admin, Designer. After each one, the logins already picked are removed from syncedUsers,
        /// so one user is not counted or picked again for a later limit. unSyncedUsers is never
        /// filtered.
        /// </summary>
        public IEnumerable<string> GetLoginsToDeactivateInOrderToComplyWithLicense(
            IReadOnlyList<AdSyncUserContext> syncedUsers,
            IReadOnlyList<ServerUser> unSyncedUsers)
        {
            var serverUsageRights = _serverLicense.ServerUsageRights;
            if (!serverUsageRights.HardStopUserLimit)
            {
                return Enumerable.Empty<string>();
            }

            // Unlike the usage count, this flag includes inactive profiles. The Machine and Admin
            // limits are raised by one instead of lowering the counts.
            var syncUserIsFullMachineAdmin = syncedUsers.Any(u => u.Profile.Type == SharedUserType.Machine && u.Profile.AccessLevel == SharedAccessLevel.Admin) ||
                                             unSyncedUsers.Any(u => u.Type == SharedUserType.Machine && u.AccessLevel == SharedAccessLevel.Admin);

            var usersToDeactivate = new List<string>();
            usersToDeactivate.AddRange(GetLoginToDeactivateForCondition(serverUsageRights.NumberOfFullUsers,
                user => user.Type == SharedUserType.Full,
                syncedUsers, unSyncedUsers));

            syncedUsers = syncedUsers.Where(s => !usersToDeactivate.Contains(s.Profile.Login)).ToList();

            usersToDeactivate.AddRange(GetLoginToDeactivateForCondition(
                serverUsageRights.NumberOfMachineUsers + (syncUserIsFullMachineAdmin ? 1 : 0),
                user => user.Type == SharedUserType.Machine,
                syncedUsers, unSyncedUsers));

            syncedUsers = syncedUsers.Where(s => !usersToDeactivate.Contains(s.Profile.Login)).ToList();

            usersToDeactivate.AddRange(GetLoginToDeactivateForCondition(serverUsageRights.NumberOfPortalUsers,
                user => user.Type == SharedUserType.Portal,
                syncedUsers, unSyncedUsers));

            syncedUsers = syncedUsers.Where(s => !usersToDeactivate.Contains(s.Profile.Login)).ToList();

            usersToDeactivate.AddRange(GetLoginToDeactivateForCondition(
                serverUsageRights.NumberOfAdministratorUsers + (syncUserIsFullMachineAdmin ? 1 : 0),
                user => user.AccessLevel == SharedAccessLevel.Admin,
                syncedUsers, unSyncedUsers));

            syncedUsers = syncedUsers.Where(s => !usersToDeactivate.Contains(s.Profile.Login)).ToList();

            usersToDeactivate.AddRange(GetLoginToDeactivateForCondition(serverUsageRights.NumberOfDesignerUsers,
                user => user.AccessLevel == SharedAccessLevel.Designer,
                syncedUsers, unSyncedUsers));

            // When the license grants no app users, either because there is no app list or because
            // every app allows 0, every new active App-type synced user not yet listed is
            // deactivated. Existing synced users are left alone.
            if (serverUsageRights.LicenseAppsInfos == null ||
                serverUsageRights.LicenseAppsInfos.All(a => a.NumberOfAppUsers == 0))
            {
                usersToDeactivate.AddRange(syncedUsers
                    .Where(s => s.NewUser && s.Profile.Active &&
                                s.Profile.Type == SharedUserType.App &&
                                !usersToDeactivate.Contains(s.Profile.Login))
                    .Select(s => s.Profile.Login));
            }

            // With no workflow grants, new active Workflow-type synced users are deactivated on
            // the same terms.
            if (serverUsageRights.NumberOfLimitedUserWorkflowGrants == 0)
            {
                usersToDeactivate.AddRange(syncedUsers
                    .Where(s => s.NewUser && s.Profile.Active &&
                                s.Profile.Type == SharedUserType.Workflow &&
                                !usersToDeactivate.Contains(s.Profile.Login))
                    .Select(s => s.Profile.Login));
            }

            // With no transaction users allowed, new active synced users of any type for which
            // ShouldPayPerTask is true are deactivated.
            if (serverUsageRights.NumberOfTransactionUsers == 0)
            {
                usersToDeactivate.AddRange(syncedUsers
                    .Where(s => s.NewUser && s.Profile.Active &&
                                s.Profile.Type.ShouldPayPerTask() &&
                                !usersToDeactivate.Contains(s.Profile.Login))
                    .Select(s => s.Profile.Login));
            }

            return usersToDeactivate;
        }

        /// <summary>
        /// Returns true only when a license exists, it is a customer license, and it expired more
        /// than six hours ago. For example, if it expired at 10:00, at 15:00 the check 16:00 &gt;=
        /// 15:00 holds and the result is false. From 16:00:01 on, the result is true.
        /// </summary>
        public bool ShouldLicenseBeUpdated()
        {
            if (!_serverLicense.LicenseExist())
            {
                return false;
            }

            if (_serverLicense.LicenseExpirationDate.AddHours(6) >= DateTime.Now)
            {
                return false;
            }

            if (!_serverLicense.IsCustomerLicense)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the free slots in a limit and deactivates the new synced users beyond them, in
        /// list order. Free slots are the limit minus active matching unsynced users minus active
        /// matching existing synced users, clamped at 0. For example, limit 5 with 2 unsynced and 1
        /// existing synced leaves 2 slots. With 4 new active matching users, the first 2 are kept
        /// and the last 2 are returned. The sequence is lazy, but AddRange in the caller reads it
        /// at once.
        /// </summary>
        private IEnumerable<string> GetLoginToDeactivateForCondition(
            int limit,
            Func<ServerUser, bool> userTypeFunc,
            IReadOnlyList<AdSyncUserContext> syncedUsers,
            IEnumerable<ServerUser> unSyncedUsers)
        {
            var numberOfNotSyncedMatching = limit
                                            - unSyncedUsers.Count(u => u.Active && userTypeFunc.Invoke(u))
                                            - syncedUsers.Count(cu => !cu.NewUser && cu.Profile.Active && userTypeFunc.Invoke(cu.Profile));
            numberOfNotSyncedMatching = Math.Max(0, numberOfNotSyncedMatching);
            return syncedUsers.Where(u => u.NewUser && u.Profile.Active && userTypeFunc.Invoke(u.Profile))
                .Skip(numberOfNotSyncedMatching)
                .Select(p => p.Profile.Login);
        }
    }
}
