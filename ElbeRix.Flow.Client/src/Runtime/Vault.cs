using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// The treasures (binary data of runtime values) a client keeps: one entry per treasure in a persistent storage.
    /// </summary>
    public class LocalVault
    {
        private readonly IPersistentStorage storage;

        private LocalVault(IPersistentStorage storage, ISerializer serializer)
        {
            this.storage = storage;
            Serializer = serializer;
        }

        public ISerializer Serializer { get; }

        public static Task<LocalVault> Create(IPersistentStorage storage, ISerializer serializer)
            => Task.FromResult(new LocalVault(storage.Subsector("Treasures"), serializer));

        public bool ContainsTreasure(Guid treasureId) => storage.ContainsEntry(treasureId.ToString());

        /// <summary>Writes the treasure's data; an existing entry is kept unless <paramref name="overwrite"/>.</summary>
        public async Task WriteTreasureData(Guid treasureId, Func<Stream, Task> writer, bool overwrite)
        {
            if (!overwrite && ContainsTreasure(treasureId))
            {
                return;
            }

            await storage.WriteEntry(treasureId.ToString(), async stream => await writer(stream).ConfigureAwait(false)).ConfigureAwait(false);
        }

        public async Task<Stream> ReadTreasureData(Guid treasureId) => await storage.ReadEntry(treasureId.ToString()).ConfigureAwait(false);

        public async Task DeleteTreasure(Guid treasureId) => await storage.DeleteEntry(treasureId.ToString()).ConfigureAwait(false);
    }

    /// <summary>Fetches a treasure the vault does not have from the server.</summary>
    public interface ITreasureDownloader
    {
        Task DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault);
    }

    /// <summary>
    /// The treasurer of a client run: treasures are kept in the local vault, missing ones are downloaded first.
    /// </summary>
    public class ClientTreasurer : ITreasurer
    {
        private readonly LocalVault vault;
        private readonly ITreasureDownloader downloader;

        public ClientTreasurer(LocalVault vault, ITreasureDownloader downloader)
        {
            this.vault = vault;
            this.downloader = downloader;
        }

        public Guid? ProcessIdentity { get; set; }

        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            if (!vault.ContainsTreasure(treasure.Identity))
            {
                await downloader.DownloadTreasure(treasure.Identity, ProcessIdentity, vault).ConfigureAwait(false);
            }

            return await vault.ReadTreasureData(treasure.Identity).ConfigureAwait(false);
        }

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            await vault.WriteTreasureData(id, async stream => await writer(stream).ConfigureAwait(false), true).ConfigureAwait(false);
            return new Treasure(id);
        }
    }
}

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    /// <summary>Downloads treasures with the server's GetTreasure handler, failures translated for the user.</summary>
    public class TreasureDownloader : ITreasureDownloader
    {
        private readonly Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> bus;
        private readonly Guid sittingKey;

        public TreasureDownloader(Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> bus, Guid sittingKey)
        {
            this.bus = bus;
            this.sittingKey = sittingKey;
        }

        public Task DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault)
            => bus().CallAsync((server, _) => server.GetTreasure(sittingKey, treasureId, processIdentity,
                data => vault.WriteTreasureData(treasureId, stream => data.CopyToAsync(stream), true)));
    }
}
