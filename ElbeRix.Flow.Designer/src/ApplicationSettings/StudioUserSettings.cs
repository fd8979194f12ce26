/*
 * Holds Studio user-level settings at serialization version 1. Its only data is a map of admin
 * details grid column widths keyed by string. It offers no migration from older serialized forms.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.Json.Serialization;
using ElbeRix.Framework.Json.Utility;

namespace ElbeRix.Flow.Designer.ApplicationSettings
{
    using System;
    using ElbeRix.Framework.DependencyInjection;
    using ElbeRix.Framework.DotNet.UserSettings;

    /// <summary>
    /// Class implementing user level settings for Studio
    /// </summary>
    public class StudioUserSettings : BcObject
    {
        public StudioUserSettings()
        {
            // The version is set to 1, and the map is created empty so readers never meet null on
            // a new instance.
            Version = 1;
            AdminDetailsGridColumnWidthMapping = new Dictionary<string, int>();
        }

        public override IBcSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            // Any attempt to upgrade from a previous version's JSON throws NotSupportedException.
            throw new NotSupportedException();
        }

        public Dictionary<string, int> AdminDetailsGridColumnWidthMapping { get; set; }
    }
}
