using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// License checks for applications and connectors.
  /// </summary>
  public interface IServerLicenseService
  {
    /// <summary>
    /// Retrieves all the licensed applications from a collection of application IDs
    /// </summary>
    IEnumerable<ServerApplicationPackage> GetLicensedApplications(IEnumerable<Guid> licensedApplicationIds);

    /// <summary>
    /// Gets the IDs of the applications for which the company has a license for
    /// </summary>
    IEnumerable<Guid> GetLicensedAppsIds();

    /// <summary>
    /// Verifies that the company has all application licenses need for the workflow and also that the license has 
    /// not expired
    /// </summary>
    string LicenseError(XmlConnectorInfo xmlConnectorInfo);
  }
}
