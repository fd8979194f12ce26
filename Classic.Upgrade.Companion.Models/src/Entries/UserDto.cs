/*
 * Describes one user as optional strings, two timestamps and a login count, all plain
 * auto-properties with no checks.
 */
using System;

namespace Classic.Upgrade.Companion.Models.Entries
{
    public class UserDto
    {
        public string? Type
        {
            get; set;
        }
        public string? Culture
        {
            get; set;
        }
        public string? Language
        {
            get; set;
        }
        /// <summary>
        /// When unset this reads as default(DateTimeOffset) rather than null, and so does Created.
        /// </summary>
        public DateTimeOffset LastLogin
        {
            get; set;
        }
        public DateTimeOffset Created
        {
            get; set;
        }
        public int NumberOfLogins
        {
            get; set;
        }
        public string? SyncSource
        {
            get; set;
        }
    }
}
