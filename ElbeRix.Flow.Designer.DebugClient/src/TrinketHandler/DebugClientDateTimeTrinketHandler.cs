/*
 * Wraps a DateTimeTrinket for the debug client: it renders the value as invariant-culture text,
 * shifted by random noise when Anonymize is set, and wraps that text in quotes for flow script. It
 * also parses edited text back into a new trinket and answers free-text searches. ContainsText
 * first tries the name and the trinket's default text. It then lets ExtractTime split a time such
 * as "14:30" or "2:30 pm" off the search text, parses the rest as a date with TryParseDate, and
 * compares the time by hour, minute and, only when given, seconds. Saving to disk is disabled and
 * returns an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler;

public class DebugClientDateTimeTrinketHandler : BaseDebugClientTrinketHandler<DateTimeTrinket>
{
    public DebugClientDateTimeTrinketHandler(string trinketName, DateTimeTrinket dateTimeTrinket) : base(trinketName, dateTimeTrinket, null, null, null)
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
        // With Anonymize set, the noisy value from GetAnonymizedValue is used; if that result is
        // not a DateTime, the text falls back to default(DateTime).
        DateTime dateTime = Anonymize ? await GetAnonymizedValue() as DateTime? ?? default : Trinket.Value;
        return dateTime.ToString(CultureInfo.InvariantCulture);
    }

    public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
    {
        var value = await GetValue();
        // The invariant DateTime text is wrapped in double quotes as it stands, with no escaping.
        return $"\"{value}\"";
    }

    public override ValueTask<string> SaveToDisk()
    {
        return new(string.Empty);
    }

    public override Trinket? ParseNewTrinketFromString(string stringValue)
    {
        // Invariant culture is tried first so that text shown by GetValue parses back to the same
        // date; the current culture is tried only when that fails.
        if (DateTime.TryParse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDateTime)
            || DateTime.TryParse(stringValue, out parsedDateTime))
        {
            return new DateTimeTrinket(parsedDateTime);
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

        if (Trinket.ToString().IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return new(true);
        }

        (DateTime? extractedTime, bool secondsSpecified) = ExtractTime(ref searchText);

        // Search text made only of a time, such as "14:30", is empty after extraction, so only the
        // time of day is compared.
        if (string.IsNullOrEmpty(searchText) && extractedTime.HasValue && MatchesTimeOnly(extractedTime.Value, secondsSpecified))
        {
            return new(true);
        }

        // The remainder must parse to the same calendar date. For example, "2024-03-15 14:30"
        // splits into "14:30" and "2024-03-15" and matches a value of 15 March 2024 at 14:30 with
        // any seconds.
        if (MatchesDate(searchText))
        {
            // A date with no time in the search text matches whatever the time of day is.
            if (!extractedTime.HasValue || MatchesTimeOnly(extractedTime.Value, secondsSpecified))
            {
                return new(true);
            }
        }

        return new(false);
    }

    public override ValueTask<object?> GetAnonymizedValue()
    {
        DateTime original = Trinket.Value;
        // Random.Next's upper bound is exclusive, so the shift is -1500 to 159 days plus -12 to 12
        // hours.
        int randomDaysAdjustment = Random.Next(-1500, 160);
        int randomHoursAdjustment = Random.Next(-12, 13);
        DateTime noisyDateTime = original.AddDays(randomDaysAdjustment);
        noisyDateTime = noisyDateTime.AddHours(randomHoursAdjustment);
        return new(noisyDateTime);
    }

    private (DateTime? extractedTime, bool secondsSpecified) ExtractTime(ref string searchText)
    {
        // Matches a one- or two-digit hour, two-digit minutes, optional seconds and an optional
        // AM/PM suffix with an optional space. Only the first match is used.
        string timePattern = $@"(\d{{1,2}}:\d{{2}}(?::\d{{2}})?(?:\s?[APMapm]{{2}})?)";
        Match match = Regex.Match(searchText, timePattern);

        // Parsing a bare time yields today's date with that time; later steps use only its hour,
        // minute and second.
        if (match.Success && DateTime.TryParse(match.Value.Trim(), out DateTime extractedTime))
        {
            // Two colons, as in "14:30:05", mean seconds were given and must match too.
            bool secondsSpecified = match.Value.Count(c => c == ':') == 2;
            AdjustTimeForAmPm(ref extractedTime, searchText);

            // The matched time text is removed so that what is left can be parsed as a date on its
            // own.
            searchText = searchText.Replace(match.Value, "").Trim();
            return (extractedTime, secondsSpecified);
        }

        return (default, false);
    }

    private void AdjustTimeForAmPm(ref DateTime time, string searchText)
    {
        // string.Contains is ordinal here, so only lowercase "am" or "pm" anywhere in the search
        // text counts. "12:15 am" becomes 00:15, and "2:30 pm" parsed as 02:30 becomes 14:30.
        if (searchText.Contains("am") && time.Hour == 12)
        {
            time = time.AddHours(-12);
        }
        else if (searchText.Contains("pm") && time.Hour < 12)
        {
            time = time.AddHours(12);
        }
    }

    private bool MatchesTimeOnly(DateTime extractedTime, bool secondsSpecified)
    {
        // Seconds are compared only when the search text contained them.
        return extractedTime.Hour == Trinket.Value.Hour &&
               extractedTime.Minute == Trinket.Value.Minute &&
               (!secondsSpecified || extractedTime.Second == Trinket.Value.Second);
    }

    private bool MatchesDate(string searchText)
    {
        // Only the date part is compared, so the time of day of either value does not matter.
        return TryParseDate(searchText, out DateTime datePortion) && datePortion.Date == Trinket.Value.Date;
    }

    private bool TryParseDate(string searchText, out DateTime date)
    {
        // Exact formats are tried in array order before the general parses, so "03/04/2024" is
        // read as MM/dd/yyyy, giving 4 March.
        string[] formats = {
            "yyyy-MM-dd", "dd.MM.yyyy", "MM/dd/yyyy", "dd/MM/yyyy"
        };

        if (DateTime.TryParseExact(searchText, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return true;
        }
        // If no exact format fits, a general invariant parse is tried, then one in the current
        // culture.
        if (DateTime.TryParse(searchText, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return true;
        }
        if (DateTime.TryParse(searchText, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
        {
            return true;
        }
        return false;
    }
}
