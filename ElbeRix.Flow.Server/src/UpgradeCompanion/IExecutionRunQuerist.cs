/*
 * Read side of the execution runs: returns every stored run as a read-only list.
 */
using ElbeRix.Flow.Server.UpgradeCompanion.Persistence;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
    public interface IExecutionRunQuerist
    {
        ValueTask<IReadOnlyList<ExecutionRun>> GetAllStoredRuns();
    }
}
