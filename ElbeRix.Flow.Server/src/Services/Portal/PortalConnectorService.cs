using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Cryptography;

namespace ElbeRix.Flow.Server.Services.Portal {

    /// <summary>
    /// Сервис портала для получения настроек коннекторов. 
    /// </summary>
    public class PortalConnectorService : IPortalConnectorService
    {
        /// <summary>
        /// Сервис администрирования.
        /// </summary>
        public IBasicAdminService BasicAdminService { get; }

        /// <summary>
        /// Сервис пользовательских настроек.
        /// </summary>
        public IUserService UserService { get; }

        /// <summary>
        /// Конструктор сервиса портала.
        /// </summary>
        public PortalConnectorService() {}

        /// <summary>
        /// Конструктор сервиса портала.
        /// </summary>
        /// <param name="basicAdminService">Сервис администрирования.</param>
        /// <param name="userService">Сервис пользовательских настроек.</param>
        public PortalConnectorService(IBasicAdminService basicAdminService, IUserService userService) {
            this.BasicAdminService = basicAdminService;
            this.UserService = userService;
        }

        /// <summary>
        /// Получить список настроек всех коннекторов баз данных.
        /// </summary>
        /// <param name="login">Логин текущего пользователя</param>
        /// <returns>Список настроек коннекторов.</returns>
        public IEnumerable<SharedPortalConnectorInfo> GetDatabaseConnectors(string login)
        {
            var portalConnectorInfos = this.GetConnectorConfigurations();

            // A null or empty login skips per-user credentials, and the connector's own decrypted
            // settings are returned.
            if (!string.IsNullOrEmpty(login)) {
                return this.AddUserConfiguration(portalConnectorInfos, login);
            }

            return portalConnectorInfos;
        }

        /// <summary>
        /// Получить настройки коннектора базы данных по имени.
        /// </summary>
        /// <param name="login">Логин текущего пользователя</param>
        /// <param name="connectorName">Имя коннектора.</param>
        /// <returns>Настройки коннектора.</returns>
        public SharedPortalConnectorInfo GetDatabaseConnectorByName(string login, string connectorName)
        {
            // The match is exact and case-sensitive. If no connector matches, the result is null.
            // A connector whose Name is null would throw here.
            return this.GetDatabaseConnectors(login).FirstOrDefault(x => x.Name.Equals(connectorName));
        }

        /// <summary>
        /// Расшифровать пароль в конфигурации коннектора.
        /// </summary>
        /// <param name="config">Конфигурация.</param>
        /// <returns>Конфигурация с расшифрованным паролем.</returns>
        private Dictionary<string, string> DecryptConfiguration(Dictionary<string, string> config){
            // This is not a copy. The password is rewritten in the dictionary owned by the admin
            // service's configuration object.
            var configuration = config;
            string encryptedPassword;
            // A configuration without a "password" key is returned unchanged.
            if(!configuration.TryGetValue("password", out encryptedPassword)) return configuration;

            // Decrypts with the integration-service shared secret. If the result is null or empty,
            // the stored value is kept as is, so a value that fails to decrypt is passed on still
            // encrypted.
            var decryptedPassword = Crypto.DecryptStringAESOrNull(encryptedPassword, Crypto.GetSharedSecret(Crypto.SharedSecret.IntegrationService));
            if(!string.IsNullOrEmpty(decryptedPassword))
                configuration["password"] = decryptedPassword;
            return configuration;
        }

        /// <summary>
        /// Получить настройки коннекторов баз данных.
        /// </summary>
        /// <returns>Список настроек коннекторов</returns>
        public virtual List<SharedPortalConnectorInfo> GetConnectorConfigurations() {
            // Only connectors whose Species is exactly "database" are kept. All other kinds are
            // dropped.
            var connectorConfigurations = this.BasicAdminService.GetConnectorConfigurations()
                .Where(c => c.Species == "database");
            var outputConnectorConfigurations = new List<SharedPortalConnectorInfo>();
            foreach (var connectorConfiguration in connectorConfigurations)
            {
                var portalConnectorInfo = new SharedPortalConnectorInfo {
                    Name = connectorConfiguration.Name,
                    Configuration = DecryptConfiguration(connectorConfiguration.Configuration)
                };
                outputConnectorConfigurations.Add(portalConnectorInfo);
            }

            return outputConnectorConfigurations;
        }

        /// <summary>
        /// Дополнить настройки коннекторов (если доступны) настройками подключения текущего пользователя.
        /// </summary>
        /// <param name="portalConnectorInfos">Список настроек коннекторов.</param>
        /// <param name="login">Логин текущего пользователя.</param>
        /// <returns>Список настроек коннекторов.</returns>
        public virtual List<SharedPortalConnectorInfo> AddUserConfiguration(List<SharedPortalConnectorInfo> portalConnectorInfos, string login) {
            foreach (var portalConnectorInfo in portalConnectorInfos)
            {
                // User settings are fetched again for every connector, once per loop pass.
                // Matching is by exact, case-sensitive instance name, and the first match wins.
                var userSettings = this.UserService.GetConnectorUserSettings(login).FirstOrDefault(c => c.ConnectorInstance.Equals(portalConnectorInfo.Name));
                // Credentials are replaced only when both the username and the encrypted password
                // are present. A partial user entry leaves the connector's own credentials in
                // place.
                if (userSettings != null && !string.IsNullOrEmpty(userSettings.Username) && !string.IsNullOrEmpty(userSettings.PasswordEncrypted)) {
                    // This changes the Configuration dictionary in place, so the returned list
                    // holds the same objects that were passed in.
                    portalConnectorInfo.Configuration["userName"] = userSettings.Username;
                    // Unlike DecryptConfiguration, there is no fallback here. If decryption fails,
                    // "password" is set to null rather than kept.
                    portalConnectorInfo.Configuration["password"] = Crypto.DecryptStringAESOrNull(userSettings.PasswordEncrypted, Crypto.GetSharedSecret(Crypto.SharedSecret.IntegrationService));
                }
            }

            return portalConnectorInfos;
        }
    }
}
