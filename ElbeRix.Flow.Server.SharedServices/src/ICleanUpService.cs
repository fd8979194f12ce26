using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Removes unused applications. The operation is asynchronous, so callers should await it.
    /// </summary>
    public interface ICleanUpService
    {
        /// <summary>
        /// Cleans up all the unused applications
        /// </summary>
        Task CleanUp();
    }
}
