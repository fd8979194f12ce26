/*
 * Lists the processing actions a Maximo operation can request.
 */
namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public enum MaximoProcessingAction
    {
        None,
        Add,
        Change,
        Replace,
        Delete,
        AddChange
    }
}
