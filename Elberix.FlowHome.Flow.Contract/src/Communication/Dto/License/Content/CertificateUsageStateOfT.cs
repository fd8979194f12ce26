/*
 * Holds a generic usage snapshot: where it was measured, when, the number of tasks per period, and
 * a usage state of type T.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>Usage measured at one moment on one installation.</summary>
    public class CertificateUsageState <T> where T : new()
    {
        public string MachineName { get; set; }
        public string DomainName { get; set; }
        public string MotherBoardId { get; set; }
        public string AzureId { get; set; }
        public string ServerAddress { get; set; }
        public DateTime StateMeasureDate { get; set; }
        public int NumberOfTasksPerPeriod { get; set; }
        /// <summary>
        /// The new() constraint lets UsageState start as a fresh T, so it is non-null unless a
        /// caller sets it to null.
        /// </summary>
        public T UsageState { get; set; } = new T();
    }
}
