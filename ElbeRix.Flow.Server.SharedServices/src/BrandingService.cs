/*
 * Resolves a background colour for a server object from the active theme. The object's metadata
 * yields a colour index, and the first active theme turns that index into a hex code.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    [UsedImplicitly]
    public class BrandingService : IBrandingService
    {
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;

        public BrandingService(IEnvironmentConfigurationSource environmentConfigurationSource)
        {
            _environmentConfigurationSource = environmentConfigurationSource;
        }

        /// <summary>
        /// Picks the first theme flagged active, so if several are active the earlier one in the
        /// source wins. Throws rather than returning null.
        /// </summary>
        public virtual SharedTheme GetActiveThemeOrThrow()
        {
            var activeTheme = _environmentConfigurationSource.GetThemes().FirstOrDefault(t => t.IsActive);

            if (activeTheme == null) throw new Exception("Unable to find active theme");

            return activeTheme;
        }

        public string GetBackgroundColorOrDefault(ServerFlowObject serverObject)
        {
            // A null object returns the empty string before any theme lookup, so no missing-theme
            // exception is possible on this path.
            if (serverObject == null) return string.Empty;

            var activeTheme = GetActiveThemeOrThrow();

            var index = serverObject.Metadata.GetBackgroundColorIndex();
            return activeTheme.HexCodeForIndexOrFirstOrEmpty(index);
        }
    }
}
