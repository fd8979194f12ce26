/*
 * Resolves the studio user settings from the dependency resolver on every access to UserSettings.
 * No instance is stored here.
 */
using Elberix.FlowHome.Flow.Contract;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.UserSettings;

namespace ElbeRix.Flow.Designer.ApplicationSettings
{
 	/// <summary>
	///  A singleton providing access to studio's userSettings
 	/// </summary> 	
	public class StudioCurrent
	{
        public static IUserSettings<StudioUserSettings> UserSettings => NcDependencyResolver.Instance.Resolve<IUserSettings<StudioUserSettings>>();
    }
}
