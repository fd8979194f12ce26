/*
 * Defines one configuration key and its paired value as string constants usable only inside this
 * assembly.
 */
#region Using Directives

#endregion

namespace ElbeRix.Flow.ApiConnector.UI
{
    internal class ConnectorConfigurationConstants
    {
        internal const string AllowLeadingZerosInDecimalKey = "AllowLeadingZerosInDecimals";
        internal const string AllowLeadingZerosInDecimalValue = "Yes";
    }
}
