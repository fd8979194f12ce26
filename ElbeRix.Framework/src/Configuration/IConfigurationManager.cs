namespace ElbeRix.Framework.Configuration
{
    /// <summary>
    /// Named application settings.
    /// </summary>
    public interface IConfigurationManager
    {
        /// <summary>
        /// The setting, or null when it is not set.
        /// </summary>
        string GetStringSetting(string name);

        /// <summary>
        /// The setting; false when it is not set or is no boolean.
        /// </summary>
        bool GetBoolSetting(string name);

        int GetIntSetting(string name, int defaultValue);

        long GetLongSetting(string name, long defaultValue);
    }
}
