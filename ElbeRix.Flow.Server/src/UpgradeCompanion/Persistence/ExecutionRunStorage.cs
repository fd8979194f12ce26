/*
 * Persists the run state as one JSON document, a dictionary from run key to ExecutionRun, in a
 * single entry of the injected persistent storage. Reads fall back to an empty dictionary when the
 * entry is absent, unreadable or deserializes to null. Every write replaces the whole document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using Stream = System.IO.Stream;
using StreamWriter = System.IO.StreamWriter;

namespace ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

public class ExecutionRunStorage
{
    private const string FilePath = "updateCompanionRuns.json";

    private readonly IPersistentStorage _storage;
    private readonly ISerializer _serializer;

    public ExecutionRunStorage(IPersistentStorage storage, JsonDotNetSerializer serializer)
    {
        _storage = storage;
        _serializer = serializer;
    }

    public async ValueTask<IReadOnlyList<ExecutionRun>> GetAllStoredRuns()
    {
        // A missing entry means no runs have been stored, so an empty list is returned without
        // reading.
        if (!_storage.ContainsEntry(FilePath))
        {
            return [];
        }

        var state = await ReadState(_storage.ReadEntry(FilePath));

        return state.Values.ToList();
    }

    public async ValueTask ClearAllRuns()
    {
        // Clearing writes an empty dictionary rather than removing the entry, so later reads find
        // a valid, empty document.
        await _storage.WriteEntry(FilePath, s => WriteState(s, new Dictionary<string, ExecutionRun>()));
    }

    public async ValueTask<Dictionary<string, ExecutionRun>> GetState()
    {
        return _storage.ContainsEntry(FilePath)
            ? await ReadState(_storage.ReadEntry(FilePath))
            : new Dictionary<string, ExecutionRun>();
    }

    public async ValueTask WriteEntry(Dictionary<string, ExecutionRun> state)
    {
        await _storage.WriteEntry(FilePath, x => WriteState(x, state));
    }

    private ValueTask WriteState(Stream stream, Dictionary<string, ExecutionRun> newState)
    {
        var streamWriter = new StreamWriter(stream, Encoding.UTF8);
        _serializer.Serialize(newState, streamWriter);
        // Serialization has already happened synchronously, so a completed ValueTask is returned.
        return default;
    }

    private async ValueTask<Dictionary<string, ExecutionRun>> ReadState(ValueTask<Stream> fetchStream)
    {
        try
        {
            // The stream is disposed once deserialization finishes or fails.
            using var stream = await fetchStream;
            return _serializer.Deserialize<Dictionary<string, ExecutionRun>>(stream) ??
                   new Dictionary<string, ExecutionRun>();
        }
        catch
        {
            // Any failure, including a malformed document, yields an empty state. A flush that
            // follows then overwrites the stored document with only the newly applied updates.
            return new Dictionary<string, ExecutionRun>();
        }
    }
}
