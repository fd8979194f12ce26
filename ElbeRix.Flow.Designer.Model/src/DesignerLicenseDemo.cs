/*
 * Wraps a single shared license info object with public get and set.
 */
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Designer.Model
{
    public class DesignerLicenseDemo
    {
        public SharedLicenseInfo LicenseInfo { get; set; }
    }
}
