/*
 * Exposes the server's settings as typed properties, each read again on every access rather than
 * cached. Some values come straight from the static AppSettings collection and others through the
 * injected configuration manager. Properties read with bool.Parse throw when their key is missing
 * or not a boolean. EnableTelemetry reads false in that case, and the time spans use their
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Web.Hosting;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Flow.Server
{
  public class ServerConfiguration : IServerConfiguration
  {
    private readonly IConfigurationManager _configurationManager;

    public const string FLOW_WEB_AUTHENTICATOR = "flowWebAuthenticator";
    public const string FLOW_PORTAL_ADDRESS = "flowPortalAddress";

    public ServerConfiguration(IConfigurationManager configurationManager)
    {
      _configurationManager = configurationManager;
    }

    public string InstallationName
    {
      get
      {
        var name = ConfigurationManager.AppSettings["installationName"] ?? "";

        // The flag key must exist and hold a boolean, or Parse throws. Example: machine SRV01,
        // installationName Main and flag true give "SRV01 Main". With no installationName the
        // result is "SRV01 " with a trailing space.
        if (ConfigurationManager.AppSettings.AllKeys.Contains("userServerMachineName") &&
            bool.Parse(ConfigurationManager.AppSettings["userServerMachineName"]))
        {
          name = Environment.MachineName + " " + name;
        }

        return name;
      }
    }

    public bool AllowReopeningOfInboxTasks =>
        _configurationManager.GetBoolSetting("allowReopeningOfInboxTasks");

    /// <summary>
    /// TryParse makes a missing or malformed value read as false instead of throwing.
    /// </summary>
    public bool EnableTelemetry =>
        bool.TryParse(ConfigurationManager.AppSettings["EnableTelemetry"], out var enableTelemetry) &&
        enableTelemetry;

    /// <summary>
    /// Throws if the key is absent or its value is not a boolean, as does verboseServerInfo below.
    /// </summary>
    public bool ShowServerVersion =>
        bool.Parse(ConfigurationManager.AppSettings["showServerVersion"]);

    public bool VerboseServerInfo =>
        bool.Parse(ConfigurationManager.AppSettings["verboseServerInfo"]);


    public bool AllowGZip => _configurationManager.GetBoolSetting("AllowGZip");

    public string HelpEmailAddress => ConfigurationManager.AppSettings["helpEmailAddress"];
    public string AdditionalAzureAdSyncKeys => ConfigurationManager.AppSettings["AdditionalAzureAdSyncKeys"];
    public string PublicServerAddress => ConfigurationManager.AppSettings["flowServerAddress"];
    public string WebAuthenticatorAddress => ConfigurationManager.AppSettings[FLOW_WEB_AUTHENTICATOR];
    public string PhysicalServerAddress => HostingEnvironment.MapPath("~/");

    public string FlowServerStoragePath
    {
      get
      {
        var storagePath = ConfigurationManager.AppSettings["storagePath"];

        // An empty value, or any value starting with ~, is not mapped as given: the physical
        // application root is returned, so "~/data" also yields the root.
        if (String.IsNullOrEmpty(storagePath) || storagePath.StartsWith("~", StringComparison.InvariantCulture))
        {
            return HostingEnvironment.MapPath("~");
        }

        return storagePath;
      }
    }

    public string FlowHomeAddress => ConfigurationManager.AppSettings["FlowHomeAddress"];
    public string FlowPortalAddress => ConfigurationManager.AppSettings[FLOW_PORTAL_ADDRESS];

    public string SSOCommonSecret => ConfigurationManager.AppSettings["ssoCommonSecret"];

    /// <summary>
    /// Local machine time, not UTC.
    /// </summary>
    public DateTime ServerTime => DateTime.Now;

    public bool UseDeviceManagement =>
      _configurationManager.GetBoolSetting("useDeviceManagement");


    public bool BlockFlowStudioRequestsOutsideLocalNetwork =>
      _configurationManager.GetBoolSetting("blockStudioIfOutsideLocalNet");

    public List<string> BlockFlowStudioRequestsOutsideLocalNetworkExcept
    {
      get
      {
        // A missing key yields null rather than an empty list.
        if (!ConfigurationManager.AppSettings.AllKeys.Contains("blockStudioIfOutsideLocalNetExcept"))
        {
          return null;
        }

        return ConfigurationManager.AppSettings["blockStudioIfOutsideLocalNetExcept"]
          .Replace("\r", string.Empty)
          .Replace("\n", string.Empty)
          .Replace(" ", string.Empty)
          .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
          .Select(p => p)
          .ToList();
      }
    }


    public bool UseAzureActiveDirectory =>
      _configurationManager.GetBoolSetting("useAzureActiveDirectory");

    public bool ExplicitPinCodeException => _configurationManager.GetBoolSetting("PinCodeExplicitException");

    public bool ForceLogin => _configurationManager.GetBoolSetting("forceLogin");

    public int MaxFailedLoginAttempts =>
      _configurationManager.GetIntSetting("MaxFailedLoginAttempts", 10);

    public TimeSpan LockOutTimeAfterFailedLogins =>
      GetTimeSpanSetting("LockOutTimeAfterFailedLogins", TimeSpan.FromMinutes(30));

    public TimeSpan SittingInactivityTimeOut => GetTimeSpanSetting("SittingTimeOut", TimeSpan.FromDays(7));
    public TimeSpan SittingTimestampUpdateInterval => GetTimeSpanSetting("SittingTimestampUpdateInterval",
            TimeSpan.FromHours(1));
    /// <summary>
    /// Parses with the invariant culture, so "00:45:00" gives 45 minutes and "2.00:00:00" two days.
    /// Any value that fails to parse returns defaultValue.
    /// </summary>
    public TimeSpan GetTimeSpanSetting(string name, TimeSpan defaultValue)
    {
      return !TimeSpan.TryParse(_configurationManager.GetStringSetting(name)
              , CultureInfo.InvariantCulture, out var timeSpan)
          ? defaultValue
          : timeSpan;
    }
  }
}
