/*
 * Gives eight folders explicit consecutive integers from 84 to 91, so each name maps to exactly
 * one number.
 */
namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// String representations for WK-Folder-NodeIds.
    /// </summary>
    public enum WellKnownFolder
    {
        RootFolder = 84,
        ObjectsFolder = 85,
        TypesFolder = 86,
        ViewsFolder = 87,
        ObjectTypesFolder = 88,
        VariableTypesFolder = 89,
        DataTypesFolder = 90,
        ReferenceTypesFolder = 91,
    }
}
