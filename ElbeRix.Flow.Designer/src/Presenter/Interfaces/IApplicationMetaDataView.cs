/*
 * Contract for a view whose single member binds an ApplicationMetaDataModel.
 */
#region

using ElbeRix.Flow.Designer.Model;

#endregion

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    public interface IApplicationMetaDataView
    {
        void BindModel(ApplicationMetaDataModel model);
    }
}
