namespace ElbeRix.Framework.DotNet.UserSettings
{
    /// <summary>
    /// A user's stored settings of type T.
    /// </summary>
    public interface IUserSettings<out T>
    {
        T Settings { get; }
    }
}

namespace ElbeRix.Framework.DotNet.ApplicationSettings
{
    /// <summary>
    /// An application's entry in the stored settings, found by its key.
    /// </summary>
    public interface IApplicationSettings
    {
        string ApplicationKey { get; }
    }
}
