using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Theme and color lookups for branding.
    /// </summary>
    public interface IBrandingService
    {
        /// <summary>
        /// Throws when no active theme exists, instead of returning null.
        /// </summary>
        SharedTheme GetActiveThemeOrThrow();

        /// <summary>
        /// Retrieves background color
        /// </summary>
        /// <returns>Default color if not found</returns>
        string GetBackgroundColorOrDefault(ServerFlowObject serverObject);
    }
}
