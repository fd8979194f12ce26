using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    /// <summary>The query settings as a record trinket, for the data source workflow input "QuerySettings".</summary>
    public static class SharedQuerySettingsExtensions
    {
        public static ValueTask<Trinket> ToTrinketAsync(this SharedQuerySettings settings, ITreasurer treasurer, ITableTrinketFactory tableFactory) =>
            EngineConverter.ObjectToTrinketAsync(typeof(SharedQuerySettings), settings, treasurer, tableFactory);
    }
}
