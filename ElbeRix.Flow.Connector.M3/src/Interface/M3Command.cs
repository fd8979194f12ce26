/*
 * Holds the attribute names read from command definitions and the four kinds of command the
 * connector runs, one of which each command type passes to its base constructor.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.M3.Interface;

public class M3Command
{
    public const string NAME_TAG = "name";

    public const string DESCRIPTION_TAG = "description";

    public const string HANDLE_ERRORS_MANUALLY_TAG = "handleErrorsManually";

    public const string REVERSABLE_OVERRIDE_TAG = "reversableOverride";

    public const string RECORD_LIMIT_ENABLED_TAG = "recordLimitEnabled";

    public const string RECORD_LIMIT_TAG = "recordLimit";

    public enum CommandType
    {
        SingleValue,
        SingleRecord,
        Recordset,
        Script
    }
}
