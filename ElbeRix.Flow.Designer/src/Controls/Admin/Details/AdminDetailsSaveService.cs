/*
 * Validates a connector configuration before saving it through the presenter, reporting every
 * problem in a message box. SaveConnectorConfiguration requires a name and species, then, unless
 * the configuration is a connector service, dispatches on species to a per-type Check method, and
 * saves. After a successful save of a non-service connector it reloads the connectors, initializes
 * the named connector with the configuration, copies the connector's authentication requirement
 * and client credentials into the configuration, and saves a second time. Each Check method stops
 * with false at the first blocking problem; some ask for Yes/No confirmation or show warnings that
 * do not block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Rest;
using ElbeRix.Flow.Connector.SFTP;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Framework.WinForms.Wrappers;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    public class AdminDetailsSaveService
    {
        /// <summary>
        /// Set to a MessageBoxWrapper by the constructor and replaceable afterwards; the Yes/No
        /// confirmations in the SFTP and REST checks call MessageBox directly and do not go through
        /// it.
        /// </summary>
        public IMessageBox MessageBoxWrapper { get; set; }
        private readonly IProgressService progressService;
        private readonly IBasicAdminPresenter presenter;

        public AdminDetailsSaveService(IProgressService progressService, IBasicAdminPresenter presenter)
        {
            this.progressService = progressService;
            this.presenter = presenter;
            
            MessageBoxWrapper = new MessageBoxWrapper();
        }

        /// <summary>
        /// Returns true only when validation passes, the save returns no errors and, for
        /// non-service connectors, the second phase completes; warnings alone do not make it fail.
        /// </summary>
        public async Task<bool> SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration, bool isNew)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Name))
            {
                MessageBoxWrapper.Show(null, "Please provide a name for the connector!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(connectorConfiguration.Species))
            {
                MessageBoxWrapper.Show(null, "Please provide species for the connector " + connectorConfiguration.Name + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Connector-service configurations skip the species checks; a species not listed in
            // the switch is saved with no type-specific check.
            if (!connectorConfiguration.IsConnectorService)
            {
                switch (connectorConfiguration.Species)
                {
                    case "database":
                        if (!CheckDatabaseConfig(connectorConfiguration)) 
                            return false;
                        break;
                    case "email":
                        if (!CheckEmailConfig(connectorConfiguration))
                            return false;
                        break;
                    case "webservice":
                        if (!CheckWebserviceConfig(connectorConfiguration))
                            return false;
                        break;
                    case "rest":
                        if (!CheckRestConfig(connectorConfiguration))
                            return false;
                        break;
                    case "m3":
                        if (!CheckM3Config(connectorConfiguration))
                            return false;
                        break;
                    case "sftp":
                        if (!CheckSFTPConfig(connectorConfiguration))
                            return false;
                        break;
                    case "ftp":
                        if (!CheckFTPConfig(connectorConfiguration))
                            return false;
                        break;
                    case "sap":
                        if (!CheckSAPConfig(connectorConfiguration))
                            return false;
                        break;
                }
            }

            // A null result ends with false and no message shown here.
            var result = await progressService.ExecuteWithProgress(presenter.SaveConnectorConfigurationAsync(connectorConfiguration));
            if (result == null)
                return false;

            // Errors block and are listed one per line; warnings are shown afterwards but the save
            // stands and the method continues.
            if (result.Errors.Any())
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration.\r\n\r\n" + string.Join("\r\n", result.Errors), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Show warnings if there were any
            if (result.Warnings.Any())
            {
                MessageBoxWrapper.Show(null, "Configuration saved, but there might be some issues with it\r\n\r\n" + string.Join("\r\n", result.Warnings), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Second phase: the saved configuration is enriched with authentication details taken
            // from a live connector instance and saved again.
            if (!connectorConfiguration.IsConnectorService)
            {
                try
                {
                    // Reload to get connectors cached.
                    await progressService.ExecuteWithProgress(presenter.ReloadConnectorsAsync());
                    var connector = presenter.AdminSession.WorkflowAdminSession.ConnectorProvider.GetConnectorByInstanceNameOrNull(connectorConfiguration.Name);
                    // Initializing with the just-saved configuration lets the connector report
                    // RequiresAuthentication and its client credentials.
                    connector.Initialize(connectorConfiguration.Configuration, new FlowConnectorPrivateStorage(connector), connectorConfiguration.Name, connectorConfiguration.Id);
                    connectorConfiguration.RequiresAuthentication = connector.RequiresAuthentication;
                    connectorConfiguration.ClientAuthDefinition = connector.GetClientCredentials();
                    // Only a grant_type of "authorization_code" selects AuthorizationCode; any
                    // other value, or no grant_type key, selects ClientCredentials.
                    if (connectorConfiguration.ClientAuthDefinition.ContainsKey("grant_type") && connectorConfiguration.ClientAuthDefinition["grant_type"].Equals("authorization_code"))
                    {
                        connectorConfiguration.ClientAuthDefinitionType = SharedClientAuthDefinitionType.AuthorizationCode;
                    }
                    else
                    {
                        connectorConfiguration.ClientAuthDefinitionType = SharedClientAuthDefinitionType.ClientCredentials;
                    }

                    // This second save persists the authentication fields; only a null result is
                    // checked here, not errors or warnings.
                    result = await progressService.ExecuteWithProgress(presenter.SaveConnectorConfigurationAsync(connectorConfiguration));
                    if (result == null)
                        return false;
                }
                catch (Exception e)
                {
                    // Any exception during the second phase is reported and returns false,
                    // although the first save has already gone through.
                    MessageBoxWrapper.Show(null, e.Message, "Failed to save connector", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SAP needs a non-blank APPServer and a SystemNumber that parses as an integer, e.g. "00"
        /// passes and "ab" fails.
        /// </summary>
        private bool CheckSAPConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["APPServer"]))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Application Server Address missing", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!int.TryParse(connectorConfiguration.Configuration["SystemNumber"], out int _))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. System Number missing or invalid",
                          "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// FTP needs a non-blank Address and a Port that parses as an integer, e.g. "21" passes
        /// while "21a" or an empty value fails.
        /// </summary>
        private bool CheckFTPConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["Address"]))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Address missing", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["Port"]) ||
                !int.TryParse(connectorConfiguration.Configuration["Port"], out int _))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Port missing or invalid",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// SFTP repeats the FTP address and port checks, then examines the server validation
        /// settings.
        /// </summary>
        private bool CheckSFTPConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["Address"]))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Address missing", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["Port"]) ||
                !int.TryParse(connectorConfiguration.Configuration["Port"], out int _))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Port missing or invalid",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A blank settings entry means no server validation is configured; the user must
            // confirm, and the dialog defaults to No.
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["ElbeRix.Flow.Connector.SFTP.ServerValidationSettings, ElbeRix.Flow.Connector.SFTP"]))
            {
                if (DialogResult.No == MessageBox.Show(
                    "You are about to save a configuration where no validation of the server is done. This should only ever be set in a development/test scenario, never in a production environment. Do you wish to continue?  ", 
                    "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2))
                {
                    return false;
                }
            }
            else
            {
                // The settings are stored as XML under this key and are parsed before checking.
                var validationConfig = ConnectorConfigurationSubSection.FromXml<ServerValidationSettings>(connectorConfiguration.Configuration["ElbeRix.Flow.Connector.SFTP.ServerValidationSettings, ElbeRix.Flow.Connector.SFTP"]);
                // Validation set to None triggers the same confirmation as a missing entry.
                if (validationConfig.ServerValidation == ServerValidation.None)
                {
                    if(DialogResult.No == MessageBox.Show(
                        "You are about to save a configuration where no validation of the server is done. This should only ever be set in a development/test scenario, never in a production environment. Do you wish to continue?  ",
                        "Warning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2))
                    {
                        return false;
                    }
                }
                else if (string.IsNullOrWhiteSpace(validationConfig.ServerPublicSSHKey))
                {
                    MessageBoxWrapper.Show(null, "Unable to save the configuration. Server validation set to public key, but no public key specified", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// M3 needs a non-blank host and an integer port; these keys are lowercase, unlike the FTP
        /// ones.
        /// </summary>
        private bool CheckM3Config(SharedConnectorConfiguration connectorConfiguration)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["host"]))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Connector is missing M3 Server Name",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!int.TryParse(connectorConfiguration.Configuration["port"], out _))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Invalid or missing Port Number",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private bool CheckRestConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            // General REST checks are delegated first; any non-blank message returned is shown and
            // blocks the save.
            string validationError = RestConnectorConfiguration.ValidateConfiguration(connectorConfiguration.Configuration);
            if (!string.IsNullOrWhiteSpace(validationError))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration\r\n" + validationError,
                                       "Error",
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // bool.TryParse ignores case and leaves false when the value is missing or unparsable,
            // so only a stored "true" (in any case) lets the save continue.
            bool.TryParse(connectorConfiguration.Configuration["GenerateSuccess"], out bool success);
            if (!success)
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Connector has not been successfully created/updated",
                                       "Error",
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The authentication settings are stored as XML and parsed only to read
            // AllowAnyServerCertificate.
            var authenticationValue = ConnectorConfigurationSubSection.FromXml<RestConnectorAuthenticationConfiguration>(
                connectorConfiguration.Configuration["restConnectorAuthentication"]
            );
            if (authenticationValue.AllowAnyServerCertificate)
            {
                // Allowing any server certificate needs explicit confirmation; the dialog defaults
                // to No.
                if (DialogResult.No == MessageBox.Show(
                    "You are about to save a configuration where any server certificate is allowed. This should only be set in a development/test scenario, never in a production environment. Do you wish to continue? ",
                    "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CheckWebserviceConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            // The Generate entry must be non-blank and well formed as either a relative or an
            // absolute URI.
            string url = connectorConfiguration.Configuration["Generate"];
            if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. WSDL missing or invalid",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // As with REST, GenerateSuccess must parse to true, otherwise the save is blocked.
            bool.TryParse(connectorConfiguration.Configuration["GenerateSuccess"], out bool success);
            if (!success)
            {
                MessageBoxWrapper.Show(null, "Unable to save the configuration. Connector has not been successfully created/updated",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the other checks, every missing field is collected into one message before
        /// returning. Example: with host and from blank, the message lists "SMTP Server" and "From
        /// Address" on two lines.
        /// </summary>
        private bool CheckEmailConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            string missingConfiguration = string.Empty;
            string host = connectorConfiguration.Configuration["host"];
            string from = connectorConfiguration.Configuration["from"];
            string secureTransport = connectorConfiguration.Configuration["secureTransport"];
            string requiresAuthentication = connectorConfiguration.Configuration["requiresAuthentication"];

            if (string.IsNullOrWhiteSpace(host))
                missingConfiguration += ($"    SMTP Server\n");
            if (string.IsNullOrWhiteSpace(from))
                missingConfiguration += ($"    From Address\n");
            if (string.IsNullOrWhiteSpace(secureTransport))
                missingConfiguration += ($"    Use Secure Transport\n");
            if (string.IsNullOrWhiteSpace(requiresAuthentication))
                missingConfiguration += ($"    Use Authentication\n");
            if (!string.IsNullOrEmpty(missingConfiguration))
            {
                MessageBoxWrapper.Show(null, "The following fields in configuration must me specified:\n\n" + missingConfiguration, "Missing configuration",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
              
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure blocks: server, type, OpenID scope,
        /// IFS init and cleanup rules or the Run as Flow User scope, then pooling.
        /// </summary>
        private bool CheckDatabaseConfig(SharedConnectorConfiguration connectorConfiguration)
        {
            if (string.IsNullOrWhiteSpace(connectorConfiguration.Configuration["instance"]))
            {
                MessageBoxWrapper.Show(null, "Database server must be specified!", "Missing configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string serverType = connectorConfiguration.Configuration["serverType"];
            if (string.IsNullOrWhiteSpace(serverType))
            {
                MessageBoxWrapper.Show(null, "Database type must be specified!", "Missing configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Both flags fall back to empty when their key is absent and are compared
            // case-sensitively with "YES".
            string useOpenIdLogin = connectorConfiguration.Configuration.ContainsKey("useOpenIdLogin") ? connectorConfiguration.Configuration["useOpenIdLogin"] : String.Empty;
            
            // OpenID login is accepted only with the IFSApplications10 server type.
            if (serverType != "IFSApplications10" && useOpenIdLogin == "YES")
            {
                MessageBoxWrapper.Show(null, "The \"Use OpenID Login\" setting is only valid for IFS Applications 10.\r\n\r\nPlease set it to \"No\" for this database type.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string runAsFlowUser = connectorConfiguration.Configuration.ContainsKey("runAsFlowUser") ? connectorConfiguration.Configuration["runAsFlowUser"] : String.Empty;

            // Both IFS server types share the init command, cleanup command and flag rules.
            if (serverType == "IFSApplications10" || serverType == "IFSApplications")
            {
                string initCommand = connectorConfiguration.Configuration["initializationCommand"];
                if (!string.IsNullOrWhiteSpace(initCommand))
                {
                    // Matching uses a lowercased copy of the command, so mixed-case calls such as
                    // "Set_Fnd_User_" are blocked too.
                    if (initCommand.ToLower().Contains("set_fnd_user_") || initCommand.ToLower().Contains("reset_fnd_user_") || initCommand.ToLower().Contains("impersonate_fnd_user_"))
                    {
                        MessageBoxWrapper.Show(null, "Modifying fnd_user is not allowed in the init command on IFS9/IFS10.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.", "Prohibited code", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(initCommand))
                {
                    // Session API calls in the init command only raise a warning; the check
                    // continues.
                    if (initCommand.ToLower().Contains("fnd_session_util_api") || initCommand.ToLower().Contains("fnd_session_api"))
                    {
                        MessageBoxWrapper.Show(null, "Caution: Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.", "Init command warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);


                    }
                }

                string cleanupCommand = connectorConfiguration.Configuration["cleanupCommand"];
                if (!string.IsNullOrWhiteSpace(cleanupCommand))
                {
                    if (cleanupCommand.ToLower().Contains("set_fnd_user_") || cleanupCommand.ToLower().Contains("reset_fnd_user_") || cleanupCommand.ToLower().Contains("impersonate_fnd_user_"))
                    {
                        MessageBoxWrapper.Show(null, "Modifying fnd_user is not allowed in the cleanup command on IFS9/IFS10.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.", "Prohibited code", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                // On IFS types, OpenID login and Run as Flow User cannot both be "YES".
                if (useOpenIdLogin == "YES" && runAsFlowUser == "YES")
                {
                    MessageBoxWrapper.Show(null, "Run as Flow User cannot be used in combination with OpenID Login.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // As with the init command, session API calls in the cleanup command warn without
                // blocking.
                if (!string.IsNullOrWhiteSpace(cleanupCommand) && (cleanupCommand.ToLower().Contains("fnd_session_util_api") || cleanupCommand.ToLower().Contains("fnd_session_api")))
                {
                    MessageBoxWrapper.Show(null, "Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.", "Cleanup command warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            else 
            {
                // Run as Flow User is rejected for every non-IFS server type.
                if(runAsFlowUser == "YES") {
                    MessageBoxWrapper.Show(null, "The \"Run as Flow User\" setting is only valid for IFS Applications.\r\n\r\nPlease set it to \"No\" for this database type.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Pooling set to "YES" is accepted only for the three listed server types; compared
            // exactly, so other spellings skip this check.
            if (connectorConfiguration.Configuration["pooling"] == "YES")
            {
                if (!new List<string>{ "OracleDatabaseOleDb", "OracleDatabaseManaged", "MicrosoftSqlServer"}.Contains(serverType))
                {
                    MessageBoxWrapper.Show(null, "The \"Connection Pooling\" setting is not applicable for the selected database type.\r\n\r\nPlease set it to \"No\" and try again.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }
    }
}
