using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Keeps the binary data ("treasures") of a workflow execution.</summary>
    public interface ITreasurer
    {
        /// <summary>Opens the stored data for reading.</summary>
        Task<Stream> OpenTreasure(Treasure treasure);

        /// <summary>Stores what <paramref name="writer"/> writes under <paramref name="id"/>.</summary>
        Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id);
    }

    public static class TreasurerExtensions
    {
        /// <summary>Stores what <paramref name="writer"/> writes under a new id.</summary>
        public static Task<Treasure> SaveTreasure(this ITreasurer treasurer, Func<Stream, ValueTask> writer) =>
            treasurer.SaveTreasure(writer, Guid.NewGuid());
    }
}
