using ElbeRix.Flow.Designer.Presenter;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Helpers
{
    /// <summary>What the helpers share: the presenter they work through and the progress service their waits show on.</summary>
    public abstract class BaseHelper
    {
        protected readonly IProgressService progressService;
        protected readonly CoreOperationBasePresenter presenter;

        protected BaseHelper(IProgressService progressService, CoreOperationBasePresenter presenter)
        {
            this.progressService = progressService;
            this.presenter = presenter;
        }
    }
}
