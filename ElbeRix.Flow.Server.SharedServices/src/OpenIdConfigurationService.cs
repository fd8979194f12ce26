using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Reads, saves and deletes the OpenID sign-in settings through one source.
    /// </summary>
    public class OpenIdConfigurationService : IOpenIdConfigurationService
    {
        /// <summary>
        /// OpenID configuration source.
        /// </summary>
        private readonly IOpenIdConfigurationSource _openIdConfigurationSource;

        /// <summary>
        /// Creates an instance of the service with the specified source to operate over.
        /// </summary>
        /// <param name="openIdConfigurationSource"><see cref="IOpenIdConfigurationSource" /> where this service will access and manipulate data.</param>
        /// <exception cref="Exception">
        /// If configuration argument is null.
        /// </exception>
        public OpenIdConfigurationService(IOpenIdConfigurationSource openIdConfigurationSource)
        {
            if (openIdConfigurationSource == null)
            {
                throw new ArgumentNullException(nameof(openIdConfigurationSource));
            }

            this._openIdConfigurationSource = openIdConfigurationSource;
        }

        /// <summary>
        /// Retrieves current configuration as <see cref="ServerUltimateOpenIdConfiguration"/>.
        /// </summary>
        /// <returns>Configuration as <see cref="ServerUltimateOpenIdConfiguration"/></returns>
        public ServerUltimateOpenIdConfiguration GetConfiguration()
        {
            ServerUltimateOpenIdConfiguration configuration = this._openIdConfigurationSource.GetConfigurationOrNull();
            if (configuration == null)
            {
                // Callers always get a configuration; with none stored, a default instance is
                // returned, not null.
                return new ServerUltimateOpenIdConfiguration();
            }

            return configuration;
        }

        /// <summary>
        /// This method should save current configuration.
        /// </summary>
        public bool? SaveConfiguration(ServerUltimateOpenIdConfiguration configuration)
        {
            // Returns true whenever the source doesn't throw; failures surface only as exceptions.
            this._openIdConfigurationSource.SaveConfiguration(configuration);
            return true;
        }

        /// <summary>
        /// Deletes the configuration.
        /// </summary>
        /// <returns>True or false based on success.</returns>
        public bool? DeleteConfiguration()
        {
            this._openIdConfigurationSource.DeleteOpenIdConfiguration();
            return true;
        }

    }
}
