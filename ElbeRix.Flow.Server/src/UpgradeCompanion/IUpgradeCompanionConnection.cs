/*
 * Attempts to send an UpdateDto and reports through a boolean whether it succeeded.
 */
using Classic.Upgrade.Companion.Models;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
    public interface IUpgradeCompanionConnection
    {
        Task<bool> TryUpdate(UpdateDto dto);
    }
}
