/*
 * Presents the single shared NilRecordTrinket in the debug client. It shows as the text "Nil" and
 * as JSON mapping the trinket name to null. It cannot be parsed from text or saved to disk, and
 * searches find it only through its name.
 */
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler;

public class DebugClientNilRecordTrinketHandler : BaseDebugClientTrinketHandler<NilRecordTrinket>
{
    /// <summary>
    /// The handler always wraps NilRecordTrinket.Instance, so it carries no value of its own.
    /// </summary>
    public DebugClientNilRecordTrinketHandler(string trinketName) : base(trinketName, NilRecordTrinket.Instance, null, null, null)
    {
    }

    public override bool AllowGetValue => true;
    public override bool AllowGetValueAsJson => true;
    public override bool AllowGetValueAsCsv => AllowGetValueAsJson;
    public override bool AllowSaveToDisk => false;
    public override bool AllowCopyAsTableItem => false;
    public override bool AllowCopyAsScriptItem => false;
    public override bool AllowCopyAsAssignmentItem => false;
    public override bool AllowCopyAsFlowScript => false;
    public override bool AllowCopyAsStartStepEditorCode => true;
    /// <summary>
    /// Matches ParseNewTrinketFromString, which returns null for any input.
    /// </summary>
    public override bool CanParseFromString => false;
    public override ValueTask<string> GetValue()
    {
        return new("Nil");
    }

    public override ValueTask<string> GetValueAsJson()
    {
        // The name is inserted as it stands, so a trinket named x gives { "x": null }.
        return new($"{{ \"{TrinketName}\": null }}");
    }

    public override ValueTask<string> GetValueAsFlowScript(string indent = "    ")
    {
        return new("\"Nil\"");
    }

    public override ValueTask<string> SaveToDisk()
    {
        return new(string.Empty);
    }

    public override Trinket? ParseNewTrinketFromString(string stringValue)
    {
        return null;
    }

    public override ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // Only the name is compared, ignoring case.
        if (searchTrinketName && TrinketName.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return new(true);
        }

        return new(false);
    }

    public override async ValueTask<object?> GetAnonymizedValue()
    {
        // There is nothing to hide, so the anonymized value is the same "Nil" text.
        return await GetValue();
    }
}
