namespace ElbeRix.Flow.Designer.ApplicationSettings
{	
	using ElbeRix.Framework.DotNet.ApplicationSettings;
	
	/// <summary>
	/// Application settings entry whose key "Studio" identifies the studio's stored settings.
	/// </summary>
	public class StudioSettings : IApplicationSettings
	{
		/// <summary>
		/// Setting key for Studio settings
		/// </summary>
		public string ApplicationKey => "Studio";
	}
}
