/*
 * Shows a NumericTrinket in the debug client as its ToString text. With Anonymize set, that text
 * is replaced by a random number with as many digits as the value's text has characters. Edited
 * text is parsed as a decimal first, then as an int. Search compares the name and then the value's
 * text, ignoring case.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Globalization;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler;

public class DebugClientNumericTrinketHandler : BaseDebugClientTrinketHandler<NumericTrinket>
{
    public DebugClientNumericTrinketHandler(string trinketName, NumericTrinket numericTrinket) : base(trinketName, numericTrinket, null, null, null)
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
        // The anonymized value is null when the trinket holds no number; the null-coalescing on
        // the next line then falls back to the trinket itself.
        var value = Anonymize ? await GetAnonymizedValue() : Trinket;
        return (value ?? Trinket).ToString();
    }

    public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
    {
        return await GetValue();
    }

    public override ValueTask<string> SaveToDisk()
    {
        return new(string.Empty);
    }

    public override Trinket? ParseNewTrinketFromString(string stringValue)
    {
        // Both parses use the current culture, so the decimal separator depends on the machine's
        // settings.
        if(decimal.TryParse(stringValue, out var parsedDecimal))
        {
            return NumericTrinket.Create(parsedDecimal);
        }

        if (int.TryParse(stringValue, out var parsedInt))
        {
            return NumericTrinket.Create(parsedInt);
        }

        return null;
    }

    public override ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (searchTrinketName && TrinketName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return new(true);
        }

        // The value's text is searched with invariant-culture case-insensitive comparison, unlike
        // the ordinal comparison used for the name.
        return new(Trinket.ToString().IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
    }

    public override ValueTask<object?> GetAnonymizedValue()
    {
        var original = Trinket.Value;
        if(original is null)
        {
            return new((object?)null);
        }

        // The length counts every character of the invariant text, including sign and decimal
        // point. For example, -12.5 gives 5, so the noise is a five-digit whole number such as
        // 40817.
        var originalLength = original.Value.ToString(CultureInfo.InvariantCulture).Length;
        decimal noisyNumber = GenerateRandomDecimalWithLength(originalLength);
        return new(noisyNumber);
    }

    private decimal GenerateRandomDecimalWithLength(int length)
    {
        length = Math.Max(1, length); // Ensure minimum length is 1
        // A new Random is created on each call rather than using the base class's Random.
        Random random = new Random();
        StringBuilder sb = new StringBuilder();

        // Generate first digit (ensuring it's not zero to avoid leading zeros)
        sb.Append(random.Next(1, 10).ToString());

        // Generate the rest of the digits
        for (int i = 1; i < length; i++)
        {
            sb.Append(random.Next(0, 10).ToString());
        }

        // The first digit is never zero, so the parsed number has exactly length digits.
        return decimal.Parse(sb.ToString(), CultureInfo.InvariantCulture);
    }
}
