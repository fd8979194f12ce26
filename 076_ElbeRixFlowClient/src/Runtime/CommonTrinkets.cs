using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// The values every run of a workflow can read about its user and environment, named after the supplier's members.
    /// </summary>
    public static class CommonTrinkets
    {
        public static ITrinketSpace Create(IEnvironmentInformationSupplier supplier) => new TrinketDictionary
        {
            { "Login", StringTrinket.Create(supplier.Login) },
            { "LanguageCode", StringTrinket.Create(supplier.LanguageCode) },
            { "DeviceId", StringTrinket.Create(supplier.DeviceId) },
            { "ClientType", StringTrinket.Create(supplier.ClientType.ToString()) },
            { "ClientSize", StringTrinket.Create(supplier.ClientSize.ToString()) },
            { "IsOnline", BooleanTrinket.Get(supplier.IsOnline) }
        };
    }
}
