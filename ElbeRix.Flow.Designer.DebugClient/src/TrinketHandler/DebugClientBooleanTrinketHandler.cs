/*
 * Exposes one boolean runtime variable to the debug view, with table copy and saving to disk
 * turned off and every other display and copy form on. GetValue produces lowercase text that the
 * flow script form reuses unchanged. The inherited JSON and CSV paths use the native value, or the
 * same random mask when Anonymize is set. Text can be parsed back into a new trinket.
 */
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    public class DebugClientBooleanTrinketHandler : BaseDebugClientTrinketHandler<BooleanTrinket>
    {
        /// <summary>
        /// No dispatcher, dialog or file services are passed, and none are needed, since SaveToDisk
        /// returns an empty string without prompting.
        /// </summary>
        public DebugClientBooleanTrinketHandler(string trinketName, BooleanTrinket booleanTrinket) : base(trinketName, booleanTrinket)
        {
        }

        public override bool AllowGetValue { get { return true; } }
        public override bool AllowGetValueAsJson { get { return true; } }
        public override bool AllowGetValueAsCsv { get { return AllowGetValueAsJson; } }
        public override bool AllowSaveToDisk { get { return false; } }
        public override bool AllowCopyAsTableItem { get { return false; } }
        public override bool AllowCopyAsScriptItem { get { return true; } }
        public override bool AllowCopyAsAssignmentItem { get { return true; } }
        public override bool AllowCopyAsFlowScript { get { return true; } }
        public override bool AllowCopyAsStartStepEditorCode { get { return true; } }
        public override bool CanParseFromString { get { return true; } }

        /// <summary>
        /// Lowercasing gives "true" or "false" whether the source is the trinket or a masked bool.
        /// </summary>
        public override async ValueTask<string> GetValue()
        {
            // When Anonymize is set, each call draws a new random bool, so two calls can return
            // different text.
            var value = Anonymize ? await GetAnonymizedValue() : Trinket;
            return value.ToString().ToLower();
        }

        public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
        {
            // The indent is ignored and the text is not quoted, so the assignment task stores an
            // expression such as {true}.
            return await GetValue();
        }

        public override ValueTask<string> SaveToDisk()
        {
            return new ValueTask<string>(string.Empty);
        }

        public override Trinket ParseNewTrinketFromString(string stringValue)
        {
            // bool.TryParse ignores case and surrounding whitespace; any other text returns null
            // instead of a trinket.
            if (bool.TryParse(stringValue, out bool value))
            {
                return BooleanTrinket.Get(value);
            }
            return null;
        }

        /// <inheritdoc />
        public override ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // A match on the name returns true before the value is checked. When searchTrinketName
            // is false, only the value is searched.
            if (searchTrinketName && TrinketName.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0)
                return new ValueTask<bool>(true);

            // The value text is matched ignoring case.
            return new ValueTask<bool>(Trinket.ToString().IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public override ValueTask<object> GetAnonymizedValue()
        {
            // Masking picks true or false at random, so it says nothing about the real value.
            return new ValueTask<object>(Random.Next(0, 2) == 0);
        }
    }
}
