/*
 * Kinds of event configuration, each given a readable name through FriendlyName.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    public enum EventConfigurationType
    {
        [FriendlyName("Timer")]
        Timer,
        [FriendlyName("Bluetooth LE")]
        Btle,
        [FriendlyName("Scanner")]
        Scanner
    }
}
