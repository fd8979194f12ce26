/*
 * Server form of a user profile that adds a last login time and a sync source, with conversions to
 * and from the shared profile.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>A user account as the server stores it.</summary>
    public class ServerUser : SharedUserProfile
    {
        public ServerUser()
        {
        }

        public ServerUser(string login) : base(login)
        {
        }

        /// <summary>
        /// DateTime.MinValue until assigned; neither conversion sets or returns it.
        /// </summary>
        public DateTime LastLogin { get; set; }
        public SharedSyncSource SyncSource { get; set; }

        /// <summary>
        /// Login goes through the constructor and fourteen more properties through the initializer;
        /// LastLogin and SyncSource are not set, so they keep their defaults.
        /// </summary>
        public static ServerUser FromSharedUserProfile(SharedUserProfile profile) =>
            new ServerUser(profile.Login)
            {
                AccessLevel = profile.AccessLevel,
                Active = profile.Active,
                AdAuthenticate = profile.AdAuthenticate,
                AdSynced = profile.AdSynced,
                CreationDate = profile.CreationDate,
                Culture = profile.Culture,
                Email = profile.Email,
                FullName = profile.FullName,
                Group = profile.Group,
                Language = profile.Language,
                NumberOfLogins = profile.NumberOfLogins,
                PasswordHash = profile.PasswordHash,
                Type = profile.Type,
                VersionIdentifier = profile.VersionIdentifier
            };
        /// <summary>
        /// Copies Login and the same fourteen properties back; LastLogin and SyncSource are left
        /// out, so a round trip through the shared profile resets them.
        /// </summary>
        public SharedUserProfile ToSharedUserProfile() =>
            new SharedUserProfile(Login)
            {
                AccessLevel = AccessLevel,
                Active = Active,
                AdAuthenticate = AdAuthenticate,
                AdSynced = AdSynced,
                CreationDate = CreationDate,
                Culture = Culture,
                Email = Email,
                FullName = FullName,
                Group = Group,
                Language = Language,
                NumberOfLogins = NumberOfLogins,
                PasswordHash = PasswordHash,
                Type = Type,
                VersionIdentifier = VersionIdentifier
            };
    }
}
