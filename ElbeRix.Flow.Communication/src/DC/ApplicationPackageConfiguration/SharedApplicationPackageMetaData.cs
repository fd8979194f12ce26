/*
 * Keeps application package metadata as string pairs; the full constructor fills five fixed keys,
 * while the parameterless one leaves the dictionary empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageMetaData
    {
        public SharedApplicationPackageMetaData()
        {
        }

        public SharedApplicationPackageMetaData(string createdBy, DateTime createdDate, string installationName, string flowVersion, string kind)
        {
            // Replaces the empty dictionary from the property initializer, which runs first. The
            // date uses the current culture, with no leading zero on the day and an abbreviated
            // month name.
            ApplicationMetaData = new Dictionary<string, string>
            {
                ["CreatedBy"] = createdBy,
                ["CreatedDate"] = createdDate.ToString("d MMM yyyy"),
                ["InstallationName"] = installationName,
                ["FlowVersion"] = flowVersion,
                ["Kind"] = kind
            };
        }

        public Dictionary<string, string> ApplicationMetaData { get; set; } = new Dictionary<string, string>();
    }
}
