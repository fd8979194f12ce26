/*
 * Declares the user-editable BarTender connector settings: the folder holding .btw files, a
 * default printer, a runtime and a design-time Windows identity, and a metadata caching switch.
 * The UserConfigurable attributes give each setting its display order and label. The two
 * identities are stored as JSON subsections that share one Domain/User/Password shape.
 */
using ElbeRix.Flow.Connector;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.BarTender
{
    public class BarTenderConnectorConfiguration : ConnectorConfiguration
    {
        /// <summary>
        /// Authentication is requested exactly when the runtime user is null, empty or whitespace.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(RunTimeIdentity.User);

        [UserConfigurable(null, 1, "Path to look for .btw files in", false)]
        public string PathToBtws { get; set; } = string.Empty;

        [UserConfigurable(null, 2, "Default printer", false)]
        public string PrinterName { get; set; } = string.Empty;

        /// <summary>
        /// The first argument names RuntimeIdentity by its assembly-qualified name, matching the
        /// property's type.
        /// </summary>
        [UserConfigurable("ElbeRix.Flow.Connector.BarTender.RuntimeIdentity, ElbeRix.Flow.Connector.BarTender", 3, "Global runtime identity", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.JSON)]
        public RuntimeIdentity RunTimeIdentity { get; set; } = new RuntimeIdentity();

        [UserConfigurable("ElbeRix.Flow.Connector.BarTender.DesignTimeIdentity, ElbeRix.Flow.Connector.BarTender", 4, "Design time identity", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.JSON)]
        public DesignTimeIdentity DesignTimeIdentity { get; set; } = new DesignTimeIdentity();

        [UserConfigurable(null, 5, "Cache metadata", false)]
        [AllowedValue("Yes", null)]
        [AllowedValue("No", null)]
        public string CacheMetadata { get; set; } = "No";
    }

    public class Identity : ConnectorConfigurationSubSection
    {
        public string Domain { get; set; } = string.Empty;

        public string User { get; set; } = string.Empty;

        /// <summary>
        /// The attribute marks the value for masking in property editors, and the connector also
        /// blanks it on export.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password { get; set; } = string.Empty;
    }

    public class RuntimeIdentity : Identity { }

    public class DesignTimeIdentity : Identity { }
}
