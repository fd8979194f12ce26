/*
 * Returned by IAuthenticateService.ValidateSittingKey to tell valid, inactive and invalid sittings
 * apart.
 */
namespace ElbeRix.Flow.Server.Services
{
  public enum SittingValidationResult
  {
    ValidSitting,
    InactiveSitting,
    InvalidSitting
  }
}
