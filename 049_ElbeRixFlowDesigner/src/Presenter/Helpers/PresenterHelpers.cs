using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.Presenter.Helpers
{
    public static class PresenterHelpers
    {
        /// <summary>The active machine users, which scheduled and linked workflows can run as.</summary>
        public static async Task<IEnumerable<SharedUserProfile>> GetMachineUsers(this CoreOperationBasePresenter presenter)
        {
            var users = await presenter.AdminSession.BasicAdminSession.GetUserProfiles();
            return (users ?? Enumerable.Empty<SharedUserProfile>()).Where(u => u.Type == SharedUserType.Machine && u.Active).ToList();
        }
    }
}
