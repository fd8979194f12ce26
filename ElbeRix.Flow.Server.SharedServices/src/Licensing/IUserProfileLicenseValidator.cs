/*
 * Decides whether a new user profile would violate the license, given the old user, which may be
 * null.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public interface IUserProfileLicenseValidator
    {
        bool ViolatesLicense(SharedUserProfile newUser, ServerUser oldUserOrNull);
    }
}
