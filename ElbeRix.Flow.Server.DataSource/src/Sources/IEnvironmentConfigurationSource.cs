/*
 * Declares storage of languages, branding themes and logos, reached through
 * IServerDataSource.EnvironmentConfigurationSource. Languages are removed by their string code,
 * themes are addressed by Guid and saved singly or updated as a set, and logos are deleted by
 * Guid. SaveLogo is the only asynchronous member here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Languages, branding themes and logos of the environment.
    /// </summary>
    public interface IEnvironmentConfigurationSource
    {
        IEnumerable<SharedLanguage> GetLanguages();
        void SaveLanguage(SharedLanguage language);
        void RemoveLanguage(string code);
        IEnumerable<SharedTheme> GetThemes();
        SharedTheme? GetThemeOrNull(Guid identifier);
        void SaveTheme(SharedTheme theme);
        /// <summary>
        /// Takes many themes in one call, next to SaveTheme for a single one.
        /// </summary>
        void UpdateThemes(IEnumerable<SharedTheme> themes);
        void DeleteTheme(Guid identifier);
        IEnumerable<SharedLogo> GetLogos();

        /// <summary>Stores the logo and its content; the logo replaces any earlier one.</summary>
        Task<bool?> SaveLogo(SharedLogo logo);
        /// <summary>
        /// Content is read by a file server name string, not by the logo Guid used in DeleteLogo,
        /// and the returned stream is nullable.
        /// </summary>
        Stream? ReadLogoContent(string fileServerName);
        bool? DeleteLogo(Guid identifier);
    }
}
