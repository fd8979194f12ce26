/*
 * Checks whether a client type is permitted. It forwards the type, together with the server
 * license's usage rights, to a license validator and returns the validator's string result
 * unchanged.
 */
using JetBrains.Annotations;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.Licensing;

namespace ElbeRix.Flow.Server.SharedServices
{
    [UsedImplicitly]
    public class ClientTypeLicenseValidationService : IClientTypeLicenseValidationService
    {
        private readonly ILicenseValidator _licenseValidator;
        private readonly IServerLicense _serverLicense;

        public ClientTypeLicenseValidationService(ILicenseValidator licenseValidator, IServerLicense serverLicense)
        {
            _licenseValidator = licenseValidator;
            _serverLicense = serverLicense;
        }

        public string ValidateLicense(SharedClientType clientType)
        {
            return _licenseValidator.ValidateLicense(clientType, _serverLicense.ServerUsageRights);
        }
    }
}
