/*
 * Carries server-wide settings as two optional string lists and five on/off flags, each a plain
 * auto-property with no logic, so unset flags read as false.
 */
using System.Collections.Generic;

namespace Classic.Upgrade.Companion.Models.Entries
{
    public class ServerPropertyDto
    {
        /// <summary>
        /// Stays null unless assigned, as does SystemEvents.
        /// </summary>
        public List<string>? Languages
        {
            get; set;
        }
        public List<string>? SystemEvents
        {
            get; set;
        }
        public bool AdSync
        {
            get; set;
        }
        public bool EntraIdSync
        {
            get; set;
        }
        public bool DeviceMgmt
        {
            get; set;
        }
        public bool OpenId
        {
            get; set;
        }
        public bool CustomThemeActive
        {
            get; set;
        }
    }
}
