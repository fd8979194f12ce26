/*
 * Shows a StringTrinket in the debug client, as its text or, with Anonymize set, with every letter
 * replaced by a random one. For flow script the text is quoted with backslashes and quotes
 * escaped. Any edited text becomes a new StringTrinket. Search matches the name or the value,
 * ignoring case.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler;

public class DebugClientStringTrinketHandler : BaseDebugClientTrinketHandler<StringTrinket>
{
    public DebugClientStringTrinketHandler(string trinketName, StringTrinket stringTrinket) : base(trinketName, stringTrinket, null, null, null)
    {
    }

    public override bool AllowGetValue => true;

    public override bool AllowGetValueAsJson => true;

    public override bool AllowGetValueAsCsv => AllowGetValueAsJson;

    public override bool AllowSaveToDisk => false;

    public override bool AllowCopyAsTableItem => false;

    public override bool AllowCopyAsScriptItem => true;

    public override bool AllowCopyAsAssignmentItem => true;

    public override bool AllowCopyAsFlowScript => true;

    public override bool AllowCopyAsStartStepEditorCode => true;
    public override bool CanParseFromString => true;

    public override async ValueTask<string> GetValue()
    {
        var value = Anonymize ? await GetAnonymizedValue() : Trinket;
        // Anonymize swaps in the scrambled text from GetAnonymizedValue.
        return value.ToString();
    }

    public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
    {
        var sb = new StringBuilder();
        sb.Append("\"");
        // Backslashes and quotes inside the value are escaped so the literal stays intact.
        sb.Append((await GetValue()).Replace("\\", "\\\\").Replace("\"", "\\\""));
        sb.Append("\"");
        return sb.ToString();
    }

    public override ValueTask<string> SaveToDisk()
    {
        return new(string.Empty);
    }

    public override ValueTask<string> ToTableTaskPasteBucketXml()
    {
        // No table paste XML is produced for strings.
        return new(string.Empty);
    }

    public override Trinket? ParseNewTrinketFromString(string stringValue)
    {
        // Every input is accepted, so parsing from text never fails.
        return StringTrinket.Create(stringValue);
    }

    public override async ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // Names are matched ignoring case, like the value match below.
        if (searchTrinketName && TrinketName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return true;
        }

        // The real value is searched even when Anonymize is set.
        return Trinket.ToString().IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public override ValueTask<object?> GetAnonymizedValue()
    {
        var original = Trinket.ToString();
        // The output has the same length as the input, with each character handled at its own
        // position.
        var obfuscated = new char[original.Length];

        for (int i = 0; i < original.Length; i++)
        {
            if (Char.IsLetter(original[i]))
            {
                var isUpper = Char.IsUpper(original[i]);
                // 97 is 'a', and Random.Next(0, 26) picks one of a to z. Case is kept, so "Ab-3"
                // might become "Qx-3".
                char replacement = (char)(97 + Random.Next(0, 26));
                obfuscated[i] = isUpper ? Char.ToUpper(replacement) : replacement;
            }
            else
            {
                // Digits, spaces and punctuation are copied unchanged, which keeps the text's
                // layout.
                obfuscated[i] = original[i];
            }
        }

        return new(new string(obfuscated));
    }
}
