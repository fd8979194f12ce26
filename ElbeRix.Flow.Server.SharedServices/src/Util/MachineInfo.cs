/*
 * Collects facts that identify the host machine: DNS domain, machine name, baseboard serial and
 * Azure App Service host name. They are read once in the static constructor and kept in read-only
 * properties. Each reader turns any failure into an empty string, so no property is ever left
 * unset by an error.
 */
#region references

using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.Util
{
    public static class MachineInfo
    {

        /// <summary>
        /// The static constructor runs once, before the first property access, so the values are
        /// fixed for the life of the process and later environment changes are not seen.
        /// </summary>
        static MachineInfo()
        {
            DomainName = ReadDomainName();
            MachineName = Environment.MachineName;
            MotherBoardId = ReadMotherBoardId();
            AzureId = ReadAzureId();
        }

        public static string DomainName { get; }
        public static string MachineName { get; }
        public static string MotherBoardId { get; }

        public static string AzureId { get; }

        private static string ReadDomainName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Queries WMI for every baseboard row and joins their serials with no separator, so boards
        /// with serials "AB" and "CD" give "ABCD". A missing serial throws, and the catch then
        /// turns the whole result into an empty string.
        /// </summary>
        private static string ReadMotherBoardId()
        {
            try
            {
                var moboSerial = string.Empty;
                var mosSearch = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                var moCollection = mosSearch.Get();
                return moCollection.Cast<ManagementObject>()
                    .Aggregate(moboSerial, (current, mo) => current + mo["SerialNumber"].ToString());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// WEBSITE_INSTANCE_ID is set by Azure App Service; when it is absent, the host is treated
        /// as not being on App Service and the id is empty, whatever WEBSITE_HOSTNAME holds.
        /// </summary>
        private static string ReadAzureId()
        {
            try
            {
                if (Environment.GetEnvironmentVariable("WEBSITE_INSTANCE_ID") == null)
                {
                    return string.Empty;
                }

                return Environment.GetEnvironmentVariable("WEBSITE_HOSTNAME") ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
