/*
 * A two-valued setting; Yes is 0, so default(BooleanMode) is Yes.
 */
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public enum BooleanMode
    {
        Yes,
        No
    };
}
