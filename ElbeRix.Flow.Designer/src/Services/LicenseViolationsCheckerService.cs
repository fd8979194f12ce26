/*
 * Periodically asks the Flow Server, through the current admin session, to check its license, and
 * raises LicenseViolationsChecked with the violations found. One shared instance owns a Windows
 * Forms timer that ticks every minute. The session callbacks ProvideSession and SessionEnded
 * attach or clear the session and start or stop the timer. A check is skipped while no session is
 * set, and the timer is paused while a check runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Environment;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace ElbeRix.Flow.Designer.Services
{
    /// <summary>
    /// Singleton for license violations checking
    /// </summary>
    public class LicenseViolationsCheckerService : ISessionDependentObject
    {
        /// <summary>
        /// volatile makes the unlocked first read in Instance see a fully published object.
        /// </summary>
        private static volatile LicenseViolationsCheckerService instance;
        private static readonly object SyncRoot = new Object();

        private Timer CheckerTimer { get; }
        private IAdminSession AdminSession { get; set; }

        public event EventHandler<IEnumerable<SharedLicenseViolation>> LicenseViolationsChecked;


        /// <summary>
        /// Registering with SessionHandler here lets the singleton receive session callbacks from
        /// its first use onward.
        /// </summary>
        private LicenseViolationsCheckerService()
        {
            CheckerTimer = new Timer();
            SessionHandler.Current.RegisterSessionDependentObject(this);

            CheckerTimer.Tick += async (s, e) => await CheckLicense();

            // 60000 ms, so one tick per minute.
            CheckerTimer.Interval = 60000;
            CheckerTimer.Stop();
            CheckerTimer.Start();
        }

        public static LicenseViolationsCheckerService Instance
        {
            get
            {
                // Double-checked creation: the fast path avoids the lock, and the second null
                // check inside the lock stops two threads from both constructing.
                if (instance != null) return instance;

                lock (SyncRoot)
                {
                    if (instance == null)
                        instance = new LicenseViolationsCheckerService();
                }
                return instance;
            }
        }

        public Task CheckLicenseAndShowViolations()
        {
            return CheckLicense();
        }

        private async Task CheckLicense()
        {
            if (AdminSession == null) return;

            // Stopping the timer keeps a slow check from overlapping with the next tick.
            CheckerTimer.Stop();

            try
            {
                if (AdminSession.ServerBusState.Offline) return;

                await Task.Run(() => AdminSession.EnvironmentConfigurationSession.CheckLicense());

                LicenseViolationsChecked?.Invoke(this, await GetLicenseViolations());
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to connect Elberix License Server.", "Connection failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            CheckerTimer.Start();
        }

        internal Task<IEnumerable<SharedLicenseViolation>> GetLicenseViolations()
        {
            return Task.Run(async () =>
            {
                var violations = await AdminSession.EnvironmentConfigurationSession.CheckLicense();

                // A null answer from the server becomes an empty sequence, so subscribers never
                // receive null.
                return violations ?? Enumerable.Empty<SharedLicenseViolation>();
            });
        }

        public void ProvideSession(IAdminSession adminSession)
        {
            CheckerTimer.Stop();

            AdminSession = adminSession;
            CheckerTimer.Start();
        }

        public void SessionEnded(bool hard)
        {
            CheckerTimer.Stop();
            AdminSession = null;
        }

        public bool TryUnloadSessionDependencies()
        {
            // Always true, so the session handler may always unload this object.
            return true;
        }
    }
}
