/*
 * Hands back one customer info object built only from constant values, so no request,
 * configuration or data source is read.
 */
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class EnvironmentInfoService
    {
        public SharedCustomerExtendedInfo GetCustomerExtendedInfo()
        {
            // Each call builds a new object and tag list, so a caller may change what it receives
            // without affecting later calls; extended write access is always reported as off.
            return new SharedCustomerExtendedInfo()
            {
                AllowExtendedWriteAccess = false,
                CustomerIdentifier = "B123C543",
                CustomerOrganisationName = "My Company Inc",
                ProcessTags = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("a","A"),
                    new KeyValuePair<string, string>("b","B"),
                    new KeyValuePair<string, string>("c","C")
                }
            };
        }
    }
}
