/*
 * Reports the endpoints of three components (web client, portal, portal2) to Flow Home at most
 * once per local calendar day each. Each public Send method checks its own static timestamp, then
 * passes the endpoint and a matching request-building method to SendComponentInfoToFlowHome, which
 * skips the remote call when the server license has no key. The timestamps are static, so the
 * once-a-day limit is shared by every instance in the process. A failed or skipped attempt still
 * counts as that day's attempt.
 */
using System;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;

namespace ElbeRix.Flow.Server.SharedServices.InstallationInfo
{
    public class ComponentsInstallationInfoUpdater : IComponentsInstallationInfoUpdater
    {
        /// <summary>
        /// Static per-component markers of the last attempt. MinValue makes the first call in the
        /// process always pass the same-day check.
        /// </summary>
        private static DateTime LastWebClientInfoSendDate { get; set; } = DateTime.MinValue;

        private static DateTime LastPortalInfoSendDate { get; set; } = DateTime.MinValue;

        private static DateTime LastPortal2InfoSendDate { get; set; } = DateTime.MinValue;

        private IServerLicense ServerLicense { get; }

        private ILogger Logger { get; }

        private ICustomerInstallation RemoteCustomerInstallation { get; }

        public ComponentsInstallationInfoUpdater(ICustomerInstallation remoteCustomerInstallation, IServerLicense serverLicense, ILogger logger)
        {
            RemoteCustomerInstallation = remoteCustomerInstallation;
            ServerLicense = serverLicense;
            Logger = logger;
        }

        public bool SendPortalInfoToFlowHome(SharedComponentInstallationUpdatePortalInfo updatePortalInfo)
        {
            var isUpdateSent = false;
            try
            {
                // Compares only the date part of local time. A call at 09:00 proceeds, a second
                // one at 15:00 returns false, and the next call after midnight proceeds again.
                if (LastPortalInfoSendDate.Date == DateTime.Now.Date)
                {
                    //no need to send info to flow-home.
                    return false;
                }
                // A null updatePortalInfo passes a null endpoint on rather than stopping the call.
                isUpdateSent = SendComponentInfoToFlowHome(updatePortalInfo?.PortalEndpoint, UpdatePortalInstallationInfo);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SendPortalInfoToFlowHome exception");
            }
            finally
            {
                // The finally block also runs after the early return and after a caught exception,
                // so the marker moves to now whenever the check was reached. A failed or
                // license-less attempt is therefore not retried until the next day.
                LastPortalInfoSendDate = DateTime.Now;
            }

            return isUpdateSent;
        }

        public bool SendPortal2InfoToFlowHome(SharedComponentInstallationUpdatePortal2Info updatePortalInfo)
        {
            var isUpdateSent = false;
            try
            {
                if (LastPortal2InfoSendDate.Date == DateTime.Now.Date)
                {
                    //no need to send info to flow-home.
                    return false;
                }
                // Mirrors the portal method but keeps its own marker, so portal and portal2
                // reports are limited independently.
                isUpdateSent = SendComponentInfoToFlowHome(updatePortalInfo?.Portal2Endpoint, UpdatePortal2InstallationInfo);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SendPortal2InfoToFlowHome exception");
            }
            finally
            {
                LastPortal2InfoSendDate = DateTime.Now;
            }

            return isUpdateSent;
        }

        public bool SendWebClientInfoToFlowHome(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo)
        {
            var isUpdateSent = false;
            try
            {
                if (LastWebClientInfoSendDate.Date == DateTime.Now.Date)
                {
                    //no need to send info to flow-home.
                    return false;
                }
                isUpdateSent = SendComponentInfoToFlowHome(updateWebClientInfo?.WebClientEndpoint, UpdateWebClientInstallationInfo);
            }
            catch(Exception e)
            {
                Logger.LogError(e, "SendWebClientInfoToFlowHome exception");
            }
            finally
            {
                LastWebClientInfoSendDate = DateTime.Now;
            }

            return isUpdateSent;
        }


        private void UpdateWebClientInstallationInfo(string componentEndpoint)
        {
            // The license key read from ServerLicense goes with the endpoint, which is sent as
            // given, including null.
            var request = new FlowHomeUpdateWebClientInstallationInfoRequest()
            {
                LicenseKey = ServerLicense.LicenseKey, 
                WebClientEndpoint = componentEndpoint
            };

            RemoteCustomerInstallation.UpdateWebClientInstallationInfo(request);
        }

        private void UpdatePortalInstallationInfo(string componentEndpoint)
        {
            var request = new FlowHomeUpdatePortalInstallationInfoRequest()
            {
                LicenseKey = ServerLicense.LicenseKey,
                PortalEndpoint = componentEndpoint
            };

            RemoteCustomerInstallation.UpdatePortalInstallationInfo(request);
        }

        private void UpdatePortal2InstallationInfo(string componentEndpoint)
        {
            var request = new FlowHomeUpdatePortal2InstallationInfoRequest()
            {
                LicenseKey = ServerLicense.LicenseKey,
                Portal2Endpoint = componentEndpoint
            };

            RemoteCustomerInstallation.UpdatePortal2InstallationInfo(request);
        }

        /// <summary>
        /// Returns true only when the remote update returned without throwing. Exceptions propagate
        /// to the calling Send method, which logs them and returns false.
        /// </summary>
        private bool SendComponentInfoToFlowHome(string componentEndpoint, Action<string> updateComponentInstallationInfo)
        {

            // Without a license key nothing is sent and false is returned, yet the caller still
            // records today's attempt.
            if (string.IsNullOrEmpty(ServerLicense.LicenseKey))
            {
                Logger.LogDebug($"SendComponentInfoToFlowHome - empty license key.");
                return false;
            }

            Logger.LogDebug("SendComponentInfoToFlowHome - try to send with following data: componentEndpoint ('" + componentEndpoint + "').");
            updateComponentInstallationInfo(componentEndpoint);
            Logger.LogDebug($"SendComponentInfoToFlowHome - data sent to Flow Home.");
            return true;
        }
    }
}
