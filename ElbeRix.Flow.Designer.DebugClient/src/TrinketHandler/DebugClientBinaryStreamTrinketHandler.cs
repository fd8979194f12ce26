/*
 * Handles binary stream variables in the debugger, where the shown value is not the bytes but a
 * prefixed identifier of the stored stream. GetValue builds that identifier, or an anonymized copy
 * when Anonymize is set, and the JSON, CSV and flow-script outputs all derive from it. Saving to
 * disk hands the trinket to the base class dialog flow, which is where the actual bytes are read.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    public class DebugClientBinaryStreamTrinketHandler : BaseDebugClientTrinketHandler<BinaryStreamTrinket>
    {
        /// <summary>
        /// Prefixed to the stream identity in every displayed, serialized and anonymized value.
        /// </summary>
        private const string TREASURE_ID_PREFIX = "$binary:";

        public DebugClientBinaryStreamTrinketHandler(string trinketName, BinaryStreamTrinket binaryStreamTrinket,
                IDispatcherService dispatcherService, ISaveFileDialogService saveFileDialogService,
                IFileService fileService)
            : base(trinketName, binaryStreamTrinket, dispatcherService, saveFileDialogService, fileService)
        {
        }

        public override bool AllowGetValue { get { return false; } }
        public override bool AllowGetValueAsJson { get { return true; } }
        /// <summary>
        /// CSV follows JSON, so it comes out as one quoted header with the variable name and one
        /// quoted cell with the identifier string.
        /// </summary>
        public override bool AllowGetValueAsCsv { get { return AllowGetValueAsJson; } }
        public override bool AllowSaveToDisk { get { return true; } }
        public override bool AllowCopyAsTableItem { get { return false; } }
        public override bool AllowCopyAsScriptItem { get { return false; } }
        public override bool AllowCopyAsFlowScript { get { return false; } }
        public override bool AllowCopyAsStartStepEditorCode { get { return true; } }
        public override bool CanParseFromString { get { return false; } }

        public override async ValueTask<string> GetValue()
        {
            // When Treasure is null, concatenation yields the prefix alone.
            var value = Anonymize ? await GetAnonymizedValue() : TREASURE_ID_PREFIX + Trinket.Treasure?.Identity;
            return value.ToString();
        }

        /// <summary>
        /// Unlike the base version, this serializes the identifier string from GetValue rather than
        /// the native value, and GetValue already applies anonymization.
        /// </summary>
        public override async ValueTask<string> GetValueAsJson()
        {
            try
            {
                var value = await GetValue();
                var jsonObject = new Dictionary<string, object>
        {
            { TrinketName, value }
        };
                var options = new JsonSerializerOptions { WriteIndented = true };
                return JsonSerializer.Serialize(jsonObject, options);
            }
            catch
            {
                return string.Empty;
            }
        }

        public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
        {
            StringBuilder sb = new StringBuilder();
            // The identifier is emitted as a double-quoted string literal.
            sb.AppendFormat("\"{0}\"", await GetValue());
            return sb.ToString();
        }

        public override async ValueTask<string> SaveToDisk()
        {
            return await PromptSaveBinaryStreamTrinketToDisk(Trinket);
        }

        public override Trinket ParseNewTrinketFromString(string stringValue)
        {
            return null;
        }

        /// <inheritdoc />
        public override ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Only the variable name is searched, ignoring case, since the binary content has no
            // text form.
            if (searchTrinketName && TrinketName.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0)
                return new ValueTask<bool>(true);

            return new ValueTask<bool>(false);
        }

        /// <summary>
        /// Keeps the prefix and every non-letter character, and replaces each letter with a random
        /// letter of the same case, so the length and layout are preserved. For example,
        /// "$binary:Ab-3" could become "$binary:Qx-3".
        /// </summary>
        public override ValueTask<object> GetAnonymizedValue()
        {
            var anonymizedTid = TREASURE_ID_PREFIX + (Trinket.Treasure?.Identity);

            char[] result = new char[anonymizedTid.Length];
            for (int i = 0; i < anonymizedTid.Length; i++)
            {
                if (i < TREASURE_ID_PREFIX.Length)
                {
                    result[i] = anonymizedTid[i];
                }
                else if (char.IsLetter(anonymizedTid[i]))
                {
                    bool isUpper = char.IsUpper(anonymizedTid[i]);
                    // This picks one of the 26 lowercase ASCII letters, which is then uppercased
                    // if the original letter was uppercase.
                    char randomChar = (char)(Random.Next(0, 26) + 'a');
                    result[i] = isUpper ? char.ToUpper(randomChar) : randomChar;
                }
                else
                {
                    result[i] = anonymizedTid[i];
                }
            }
            return new ValueTask<object>(new string(result));
        }
    }
}
