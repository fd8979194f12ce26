using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Util
{
    /// <summary>
    /// Treasurer that can also delete stored data for the current workflow execution.
    /// </summary>
    public interface IServerTreasurer : ITreasurer
    {
        /// <summary>
        /// Deletes specified treasure from the treasury
        /// </summary>
        /// <param name="treasure">Treasure id to be deleted.</param>
        /// <returns></returns>
        ValueTask DeleteTreasure(Guid treasure);

        /// <summary>
        /// Deletes all data from the treasury that is stored for current workflow execution.
        /// </summary>
        ValueTask Clear();
    }
}
