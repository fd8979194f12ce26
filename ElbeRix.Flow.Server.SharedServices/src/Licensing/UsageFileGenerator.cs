/*
 * Writes license usage snapshots to the current-month and previous-month usage files. For the
 * current month it keeps randomly chosen write times in static state shared by all instances, up
 * to three per month minus the snapshots already in the file. Each call that finds a passed time
 * appends one snapshot and drops that time. The previous-month file gets one snapshot marked final
 * if it has none yet. Both paths read the existing file, append to its usage list and overwrite
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Framework.Util;
using Elberix.FlowHome.Flow.Contract.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License.Extensions;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class UsageFileGenerator : IUsageFileGenerator
    {
        private readonly ILogger _logger;
        private readonly IServerLicense _serverLicense;
        private readonly ILicenseValidator _licenseValidator;
        /// <summary>
        /// Pending write times for the current month; ReInitialize clears and refills it when the
        /// month changes.
        /// </summary>
        private static List<DateTime> updateUsageFileDates { get; } = new List<DateTime>();

        /// <summary>
        /// The first pending time already in the past, or default(DateTime) when none has passed,
        /// which ShouldUpdateCurrentUsageFile treats as nothing due.
        /// </summary>
        private static DateTime nextUpdateUsageFileDate => updateUsageFileDates.FirstOrDefault(d => d < DateTime.Now);

        /// <summary>
        /// Starts at 0, which matches no month, so the first check in the process always
        /// reinitializes.
        /// </summary>
        private static int currentMonth { get; set; }
        
        public UsageFileGenerator(ILicenseValidator licenseValidator, IServerLicense serverLicense, ILogger logger)
        {
            _licenseValidator = licenseValidator;
            _serverLicense = serverLicense;
            _logger = logger;
        }

        public bool UpdateCurrentUsageFileIfNeeded()
        {
            try
            {
                if (!ShouldUpdateCurrentUsageFile())
                {
                    return false;
                }

                var licenseUsage = new LicenseUsage<FlowServerUsageRights>()
                {
                    LicenseCertificate = _serverLicense.GetLicenseCertificate(),
                    CertificateUsageState = _licenseValidator.GetCurrentCertificateUsageState()
                };
                // UpdateUsageFile logs and absorbs its own errors, so true here means a write was
                // attempted, not that it succeeded.
                UpdateUsageFile(licenseUsage, _serverLicense.CurrentLicenseUsageFilePath, DateTime.Now.Year, DateTime.Now.Month);
            }
            catch(Exception e)
            {
                _logger.LogError(e, "UpdateCurrentUsageFileIfNeeded exception");
                return false;
            }

            return true;
        }

        public bool UpdatePreviousUsageFileIfNeeded()
        {
            // A final snapshot in the previous-month file closes that month. Otherwise one is
            // added with the previous month's usage state, year and month.
            if (!new LicenseUsageFileReader(_logger).GetLicenseUsageFileFromFilePath<FlowServerUsageRights>(_serverLicense.PreviousLicenseUsageFilePath).ContainsFinalLicenseUsage())
            {
                var licenseUsage = new LicenseUsage<FlowServerUsageRights>()
                {
                    LicenseCertificate = _serverLicense.GetLicenseCertificate(),
                    CertificateUsageState = _licenseValidator.GetPreviousMonthCertificateUsageState(),
                    IsFinal = true
                };
                UpdateUsageFile(licenseUsage, _serverLicense.PreviousLicenseUsageFilePath, DateTimeUtil.FirstDayOfPreviousMonth.Year, DateTimeUtil.FirstDayOfPreviousMonth.Month);

                return true;
            }

            return false;
        }

        private void UpdateUsageFile(LicenseUsage<FlowServerUsageRights> licenseUsage, string licenseUsageFilePath, int fileYear, int fileMonth)
        {
            try
            {

                var licenseUsageFile = new LicenseUsageFileReader(_logger).GetLicenseUsageFileFromFilePath<FlowServerUsageRights>(licenseUsageFilePath);
                // A new read error is moved into ReadErrorDetectedInFileUpdate, or the earlier
                // recorded one is kept if the read succeeded. ReadError is then cleared before the
                // file is regenerated.
                licenseUsageFile.ReadErrorDetectedInFileUpdate = licenseUsageFile.ReadError ?? licenseUsageFile.ReadErrorDetectedInFileUpdate;
                licenseUsageFile.ReadError = null;
                licenseUsageFile.Year = fileYear;
                licenseUsageFile.Month = fileMonth;
                licenseUsageFile.LicenseUsages.Add(licenseUsage);
                var licenseUsageFileData = LicenseUsageFileGenerator.GenerateLicenseUsageFileData<FlowServerUsageRights>(licenseUsageFile);
                // StreamWriter creates or truncates the file, so the regenerated content replaces
                // it entirely.
                using (StreamWriter sw = new StreamWriter(licenseUsageFilePath))
                {
                    sw.WriteLine(licenseUsageFileData);
                }
                // Removes the due time after any successful write, including a previous-month
                // write. Remove does nothing when no time was due.
                updateUsageFileDates.Remove(nextUpdateUsageFileDate);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "UpdateUsageFile exception");
            }

        }

        private bool ShouldUpdateCurrentUsageFile()
        {
            try
            {
                if (currentMonth != DateTime.Now.Month)
                {
                    ReInitialize();
                }

                return nextUpdateUsageFileDate != default;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "UpdateUsageFile exception");

                return false;
            }
        }

        private void ReInitialize()
        {
            updateUsageFileDates.Clear();
            var activityFile = new LicenseUsageFileReader(_logger).GetLicenseUsageFileFromFilePath<FlowServerUsageRights>(_serverLicense.CurrentLicenseUsageFilePath);
            var rand = new Random();
            // Each existing snapshot uses one of three monthly slots. A file holding one snapshot
            // gets two new times, and one holding three or more gets none.
            for (var i = 0; i < 3 - activityFile.LicenseUsages.Count; i++)
            {
                updateUsageFileDates.Add(UsageFileGenerator.GenerateRandomDate(rand));
            }

            currentMonth = DateTime.Now.Month;
        }

        private static DateTime GenerateRandomDate(Random random)
        {
            var startDate = DateTime.Now;
            // Random.Next excludes its upper bound, so the day runs from today up to the day
            // before the month's last day. The hour runs from now to 22 and the minute from now to
            // 58. When the bounds are equal, that value itself is used. The hour and minute floors
            // apply on later days too.
            var day = random.Next(startDate.Day, DateTime.DaysInMonth(startDate.Year, startDate.Month));
            var hours = random.Next(startDate.Hour, 23);
            var minutes = random.Next(startDate.Minute, 59);
            return new DateTime(startDate.Year, startDate.Month, day, hours, minutes, 0);
        }
    }
}
