using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    /// <summary>
    /// Keeps the current and previous licence usage files up to date.
    /// </summary>
    public interface IUsageFileGenerator
    {
        /// <summary> Updates the current usage file if it needs updates. </summary>
        /// <returns> true if the Current Usage has been updated and the Previous file replaced; otherwise, false</returns>

        bool UpdateCurrentUsageFileIfNeeded();

        /// <summary> Updates the previous usage file if it needs updates. </summary>
        /// <returns> true if the Current Usage has been updated and the Previous file replaced; otherwise, false</returns>

        bool UpdatePreviousUsageFileIfNeeded();
    }
}
