using System.Configuration;
using System.Globalization;
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Framework.DotNet.Configuration
{
    /// <summary>
    /// Gives the .NET configuration (a config file) the application reads its settings from.
    /// </summary>
    public interface IConfigurationProvider
    {
        System.Configuration.Configuration GetConfiguration();
    }

    /// <summary>
    /// Reads settings from the appSettings section of the configuration the provider gives.
    /// </summary>
    public class DotNetConfigurationManager : IConfigurationManager
    {
        private readonly IConfigurationProvider _provider;

        public DotNetConfigurationManager(IConfigurationProvider provider)
        {
            _provider = provider;
        }

        public string GetStringSetting(string name) => _provider.GetConfiguration().AppSettings.Settings[name]?.Value;

        public bool GetBoolSetting(string name) => bool.TryParse(GetStringSetting(name), out var value) && value;

        public int GetIntSetting(string name, int defaultValue)
            => int.TryParse(GetStringSetting(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public long GetLongSetting(string name, long defaultValue)
            => long.TryParse(GetStringSetting(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }
}
