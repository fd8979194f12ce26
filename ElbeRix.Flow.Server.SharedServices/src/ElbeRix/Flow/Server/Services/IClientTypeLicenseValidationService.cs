using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.Services
{
  /// <summary>
  /// Checks license availability per client type.
  /// </summary>
  public interface IClientTypeLicenseValidationService
  {
    /// <summary>
    /// Validates if a license is available for the specified client type.
    /// </summary>
    /// <param name="clientType"> The ClientType to check for licensing. </param>
    string ValidateLicense(SharedClientType clientType);
  }
}
