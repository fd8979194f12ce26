/*
 * Downloads a treasure from the runtime server into a local vault, using the flow session's remote
 * channel and its translations for server errors. Each download is timed under DOWNLOAD_TREASURE
 * and streams the server response straight into the vault's treasure data. Any failure is rethrown
 * wrapped in StudioTreasureDownloadException.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Helpers;

public class StudioTreasureDownloader : ITreasureDownloader
{
    private readonly Guid _sittingKey;
    private readonly IFlowSession _flowSession;

    public StudioTreasureDownloader(IFlowSession flowSession)
    {
        _flowSession = flowSession;
        // The sitting key is read once here and sent with every download made by this instance.
        _sittingKey = flowSession.SittingKey;
    }

    public async Task DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault)
    {
        // A new remote channel is created for each download.
        var remoteRuntimeServer = new RemoteRuntimeServer(_flowSession.FlowClient.CreateRemoteChannel(), _flowSession.FlowClient.Serializer);
        var bus = new ServerErrorTranslationBus<IRuntimeServer<Guid>>(remoteRuntimeServer, _flowSession.Translations);

        try
        {
            _ = await RootTimeMeasurement.MeasureAsync("DOWNLOAD_TREASURE", async measurement => await bus.CallAsync(async (runtimeServer, _) =>
            {
                return await runtimeServer.GetTreasure(_sittingKey, treasureId, processIdentity, async s =>
                {
                    await vault.WriteTreasureData(treasureId, async stream =>
                    {
                        // Copies the server stream into the vault's write stream inside the server
                        // call's callback.
                        await s.CopyToAsync(stream);
                    }, true);
                });
            }, measurement));
        }
        catch (Exception e)
        {
            throw new StudioTreasureDownloadException(e);
        }
    }
}

public class StudioTreasureDownloadException : Exception
{
    public StudioTreasureDownloadException(Exception innerException) : base("Failed to download the treasure", innerException)
    { }
}
