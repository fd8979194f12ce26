/*
 * Groups a user profile with that user's connector settings as a read-only collection.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedProfileConnectorsUserSettings
    {
        public IReadOnlyCollection<SharedConnectorUserSettings> Connectors { get; set; }
        public SharedUserProfile Profile { get; set; }
    }
}
