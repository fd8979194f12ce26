/*
 * Handles record trinkets, which have no plain value of their own. JSON, flow script and
 * start-step code are built by asking DebugClientTrinketHandlerFactory for a handler for each
 * member and recursing into nested records and tables. The Anonymize setting is passed down to
 * those handlers. Saving to disk is allowed only for records shaped like a file record, and then
 * writes the binary stream member through the base class's save prompt. Search checks the record's
 * name, then member names, then each member's value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization.Reflection;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler;

public class DebugClientRecordTrinketHandler : BaseDebugClientTrinketHandler<RecordTrinket>
{
    public DebugClientRecordTrinketHandler(string trinketName, RecordTrinket recordTrinket, IDispatcherService dispatcherService, ISaveFileDialogService saveFileDialogService, IFileService fileService) : base(trinketName, recordTrinket, dispatcherService, saveFileDialogService, fileService)
    {
    }

    public override bool AllowGetValue => false;
    public override bool AllowGetValueAsJson => true;
    public override bool AllowGetValueAsCsv => AllowGetValueAsJson;
    /// <summary>
    /// Gates SaveToDisk: only records with the file-record shape can be saved.
    /// </summary>
    public override bool AllowSaveToDisk => Trinket.QuacksLike(RecordVariable.FileRecord());
    public override bool AllowCopyAsTableItem => false;
    public override bool AllowCopyAsScriptItem => true;
    public override bool AllowCopyAsAssignmentItem => true;
    public override bool AllowCopyAsFlowScript => true;
    public override bool AllowCopyAsStartStepEditorCode => true;
    public override bool CanParseFromString => false;

    public override ValueTask<string> GetValue()
    {
        // There is no single-line value, which matches AllowGetValue being false.
        return new(string.Empty);
    }

    public override async ValueTask<string> GetValueAsJson()
    {
        try
        {
            var recordData = new Dictionary<string, object?>();

            foreach (var key in Trinket.Keys)
            {
                var innerTrinket = Trinket[key];

                // Inner handlers receive no services, so they cannot save; only the Anonymize
                // setting is passed on.
                var innerTrinketHandler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket(key, innerTrinket), null, null, null, Anonymize);

                if (innerTrinket is RecordTrinket or TableTrinket)
                {
                    // Nested JSON text is deserialized back to an object, so it is embedded as
                    // nested JSON rather than as a quoted string.
                    recordData[key] = JsonSerializer.Deserialize<object>(await innerTrinketHandler.GetValueAsJson());
                }
                else if (innerTrinket is ElbeRix.Flow.Engine.Runtime.Data.BinaryStreamTrinket)
                {
                    // Binary streams contribute the handler's display string or its anonymized
                    // value.
                    var data = Anonymize ? await innerTrinketHandler.GetAnonymizedValue() : await innerTrinketHandler.GetValue();
                    recordData[key] = data;
                }
                else
                {
                    recordData[key] = recordData[key] = Anonymize ? await innerTrinketHandler.GetAnonymizedValue() : innerTrinketHandler.ToNativeType();
                }
            }

            var options = new JsonSerializerOptions { WriteIndented = true };
            return JsonSerializer.Serialize(recordData, options);
        }
        catch
        {
            return string.Empty;
        }
    }

    public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
    {
        try
        {
            StringBuilder flowScript = new StringBuilder();
            flowScript.Append("[");
            flowScript.AppendLine();

            List<string> keys = Trinket.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                // The key at index i is paired with the value at index i, so Keys and Values must
                // enumerate in the same order.
                var innerTrinket = Trinket.Values.ElementAt(i);

                // Each nesting level adds four spaces. Nested records and tables receive this
                // indent, so their closing bracket lines up with their key.
                var innerIndent = indent + "    ";

                // The handler's name is a placeholder because the key is written here by this
                // method.
                var innerTrinketHandler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("namedTrinket", innerTrinket), null, null, null, Anonymize);

                if (innerTrinket is RecordTrinket)
                {
                    flowScript.Append($"{innerIndent}{key}: ");
                    flowScript.Append(await innerTrinketHandler.GetValueAsFlowScript(innerIndent));
                }
                else if (innerTrinket is TableTrinket)
                {
                    flowScript.Append($"{innerIndent}{key}: ");
                    flowScript.Append(await innerTrinketHandler.GetValueAsFlowScript(innerIndent));
                }
                else
                {
                    flowScript.Append($"{innerIndent}{key}: {await innerTrinketHandler.GetValueAsFlowScript(innerIndent)}");
                }

                // A comma follows every member but the last, so members a and b give "a: 1," and
                // "b: 2" on separate lines.
                if (i < keys.Count - 1)
                {
                    flowScript.AppendLine(",");
                }
            }

            // The closing bracket sits at the caller's indent. With the default indent, {a: 1}
            // becomes "[", then "        a: 1", then "    ]".
            flowScript.AppendLine();
            flowScript.Append(indent);
            flowScript.Append("]");

            return flowScript.ToString();
        }

        catch
        {
            return string.Empty;
        }
    }

    public override async ValueTask<string> GetStartStepCode(string trinketName, string indent = "    ")
    {
        var sb = new StringBuilder();

        // With a blank name, only the members are written, without the "name: [" and "]" around
        // them.
        if (!string.IsNullOrWhiteSpace(trinketName))
        {
            sb.Append(indent + trinketName + ": ");
            sb.Append("[");
            sb.AppendLine();
        }

        List<string> keys = Trinket.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            var key = keys[i];
            var innerTrinket = Trinket.Values.ElementAt(i);

            var innerIndent = indent + "    ";

            var innerTrinketHandler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket(key, innerTrinket), null, null, null, Anonymize);

            // All three branches make the same call; each member's handler writes its own "key:
            // ..." text at the deeper indent.
            if (innerTrinket is RecordTrinket)
            {
                sb.Append(await innerTrinketHandler.GetStartStepCode(key, innerIndent));
            }
            else if (innerTrinket is TableTrinket)
            {
                sb.Append(await innerTrinketHandler.GetStartStepCode(key, innerIndent));
            }
            else
            {
                sb.Append(await innerTrinketHandler.GetStartStepCode(key, innerIndent ));
            }

            if (i < keys.Count - 1)
            {
                sb.AppendLine(",");
            }
        }

        if (!string.IsNullOrWhiteSpace(trinketName))
        {
            sb.AppendLine();
            sb.Append(indent);
            sb.Append("]");
        }

        return sb.ToString();
    }

    public override async ValueTask<string> SaveToDisk()
    {
        if (!AllowSaveToDisk)
        {
            // Failures are reported as a returned message rather than an exception.
            return "Error: This is not a file record";
        }

        var fileName = Trinket[RecordVariable.FileRecordFilenameMember].ToString();

        string saveFileResult;
        // The data member must be a binary stream; any other type gives an error message instead
        // of a save prompt.
        if (Trinket[RecordVariable.FileRecordDataMember] is BinaryStreamTrinket binaryStreamTrinket)
        {
            saveFileResult = await PromptSaveBinaryStreamTrinketToDisk(binaryStreamTrinket, fileName);
        }
        else
        {
            saveFileResult = "Error: File record does not contain a binary stream";
        }

        return saveFileResult;
    }

    public override ValueTask<string> ToTableTaskPasteBucketXml()
    {
        return new(string.Empty);
    }

	public override async ValueTask<string> ToFlowScript()
    {
        var flowScript = new StringBuilder();
        // Produces "let name = [ ... ];" followed by "return name;" on a new line.
        flowScript.Append($"let {TrinketName} = ");
        flowScript.Append(await GetValueAsFlowScript());
        flowScript.Append($";");
        flowScript.AppendLine();
        flowScript.Append($"return {TrinketName};");

		return flowScript.ToString();
    }

    public override Trinket? ParseNewTrinketFromString(string stringValue)
    {
        return null;
    }

    public override async ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (searchTrinketName && TrinketName.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return true;
        }

        // A trinket space built from the record's members supplies the names to check and reads
        // each value back.
        var recordSpace = DebugTrinketSpace.CreateFromSpace(Trinket.ToTrinketDictionary());

        // check inner record names
        if (recordSpace.Names.Any(name => name.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0))
        {
            return true;
        }

        // check inner trinket values
        foreach (var name in recordSpace.Names)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var innerTrinket = await recordSpace.Read(name);
            // Search runs on real values with Anonymize off. Because searchTrinketName is false on
            // the next line, the placeholder name "searchTarget" can never match.
            var innerTrinketHandler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("searchTarget", innerTrinket), null, null, null, false);
            if (await innerTrinketHandler.ContainsText(searchText, cancellationToken, false))
            {
                return true;
            }
        }

        return false;
    }

    public override async ValueTask<object?> GetAnonymizedValue()
    {
        // GetValue is empty for records, so the anonymized value is an empty string.
        return await GetValue();
    }
}
