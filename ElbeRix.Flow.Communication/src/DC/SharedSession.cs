/*
 * Holds a user's session: access level, login, full name, culture and language, roles, role trees,
 * custom properties, external credentials, public user information, system users and options,
 * keyed by session and sitting Guids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSession
    {
        public SharedAccessLevel AccessLevel { get; set; }
        public bool AdSynced { get; set; }
        /// <summary>
        /// The All… dictionaries map a Guid to a list, alongside the flat lists CustomProperties,
        /// RoleTrees and CustomUserProperties; no member keeps the two forms in step.
        /// </summary>
        public Dictionary<Guid, List<SharedCustomProperty>> AllGlobalCustomProperties { get; set; }
        public Dictionary<Guid, List<SharedRoleTree>> AllRoleTrees { get; set; }
        public Dictionary<Guid, List<SharedCustomUserProperty>> AllUserCustomProperties { get; set; }
        public List<string> AllUserRoles { get; set; }
        /// <summary>
        /// Culture, LanguageCode and UserOptions.LanguageCode are three separate strings, and
        /// nothing here reconciles them.
        /// </summary>
        public string Culture { get; set; }
        public List<SharedCustomProperty> CustomProperties { get; set; }
        public List<SharedCustomUserProperty> CustomUserProperties { get; set; }
        public List<SharedExternalCredential> ExternalCredentials { get; set; }
        public bool IsPublic { get; set; }
        public string LanguageCode { get; set; }
        public string Login { get; set; }
        public List<SharedPublicUserInformation> PublicUserInformation { get; set; }
        public List<SharedRoleTree> RoleTrees { get; set; }
        public List<string> Roles { get; set; }
        public Guid SessionKey { get; set; }
        public Guid SittingKey { get; set; }
        public List<SharedSystemUser> SystemUsers { get; set; }
        public string UserFullName { get; set; }
        public SharedUserOptions UserOptions { get; set; }
    }
}
