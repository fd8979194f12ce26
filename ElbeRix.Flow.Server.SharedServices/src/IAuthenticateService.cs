using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Contains methods for validating credentials and session keys.
  /// </summary>
  public interface IAuthenticateService
  {
    /// <summary>
    /// Gets required credentials for user with his clientType.
    /// </summary>
    /// <param name="user">User to get credentials for.</param>
    /// <param name="clientType">ClientType to get credentials for.</param>
    /// <returns>Returns all external credentials for a user based on his client type.</returns>
    IEnumerable<SharedExternalCredential> GetRequiredCredentials(ServerUser user, SharedClientType clientType);

    /// <summary>
    /// Validates credentials against created FlowCredentials.
    /// </summary>
    /// <param name="serverUser">User to authenticate.</param>
    /// <param name="clientType">ClientType to check for validation..</param>
    /// <returns>Returns failure if authentication against Flow is unsuccessful.</returns>
    Task<FlowServerFailure> ValidateFlowCredential(SharedFlowCredential flowCredential, ServerUser serverUser, SharedClientType clientType, bool validateFlowPassword = true);

    /// <summary>
    /// Validates sessionKey againt storage.
    /// </summary>
    /// <param name="sittingKey">SessionKey to check for validation.</param>
    /// <param name="sitting">Sitting.</param>
    /// <param name="user">User to authenticate.</param>
    /// <returns>Returns ValidSITting if sessionKey is valid.</returns>
    SittingValidationResult ValidateSittingKey(Guid sittingKey, out ServerSitting sitting, out ServerUser user);

    /// <summary>
    ///   Looks up a user in server user storage based on credentials present in id_token.
    /// </summary>
    /// <returns> Server user, Task of null if user does not exist </returns>
    Task<ServerUser> GetOpenIdUserOrNull(string idToken);

    /// <summary>
    /// Compares commonSecret against it's value in database.
    /// </summary>
    /// <returns>
    ///   Returns true if there's is no common secret value is database or value matches the exxpected value, otherwise false.
    /// </returns>
    bool ValidateCommonSecret(string commonSecret);
  }
}
